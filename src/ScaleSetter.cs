using UnityEngine;
using UnityEngine.SocialPlatforms;

public class ScaleSetter : MonoBehaviour
{
    public void SetHomoteticScale(float scale)
    {
        transform.localScale = new Vector3(scale, scale, scale);
    }
}
