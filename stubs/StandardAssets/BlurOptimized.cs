// Stand-in for Unity's Standard Assets image effects (UnityStandardAssets.ImageEffects): the blur
// holds its settings; nothing is drawn. blurIterations is a float because the project's callers
// assign a float to it.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class PostEffectsBase : MonoBehaviour { }

    public class BlurOptimized : PostEffectsBase
    {
        [Range(0, 2)]
        public int downsample = 1;
        [Range(0f, 10f)]
        public float blurSize = 3f;
        [Range(1, 4)]
        public float blurIterations = 2f;
    }
}
