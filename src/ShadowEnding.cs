/*
 * Declares a component whose Start and Update do nothing.
 */
using UnityEngine;

public class ShadowEnding : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
