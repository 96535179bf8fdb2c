/*
 * Applies one float to all three local scale axes.
 */
using UnityEngine;

public class ScaleSetter : MonoBehaviour
{
    public void SetHomoteticScale(float scale)
    {
        transform.localScale = new Vector3(scale, scale, scale);
    }
}
