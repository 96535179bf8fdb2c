/*
 * Declares a contract for types that report a speed as a Vector2 through speed().
 */
using UnityEngine;

public interface IMove 
{
    Vector2 speed();
}
