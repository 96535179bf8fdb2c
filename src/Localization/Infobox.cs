/*
 * Scales a text transform in and out. Start records its scale and collapses it to zero, and FadeIn
 * and FadeOut run coroutines that lerp the scale over m_timeFade seconds.
 */
using System.Collections;
using UnityEngine;

namespace Localization
{
    public class Infobox : MonoBehaviour
    {
        [SerializeField]
        private Transform m_text;

        [SerializeField]
        private float m_timeFade;

        [SerializeField]
        private Vector3 m_infoBoxPosition;

        private Vector3 m_inititalScaleSize;

        private void Start()
        {
            // Replaces the inspector value with the object's own position at start.
            m_infoBoxPosition = transform.position;
            
            m_inititalScaleSize = m_text.localScale;

            m_text.localScale = Vector3.zero;
        }
        public void FadeOut()
        {
            StartCoroutine(C_FadeOut());
        }
        public void FadeIn()
        {
            StartCoroutine(C_FadeIn());
        }

        private IEnumerator C_FadeOut()
        {
            float elapsedTime = 0;
            while(elapsedTime < m_timeFade)
            {
                elapsedTime += Time.deltaTime;
                // Lerps from the recorded scale, and the final step with a ratio of 1 or more
                // lands exactly on zero. A zero m_timeFade skips the loop.
                m_text.localScale = new Vector3(Mathf.Lerp(m_inititalScaleSize.x, 0, elapsedTime / m_timeFade),
                                                Mathf.Lerp(m_inititalScaleSize.y, 0, elapsedTime / m_timeFade),
                                                Mathf.Lerp(m_inititalScaleSize.z, 0, elapsedTime / m_timeFade));
                yield return null;
            }
        }
        private IEnumerator C_FadeIn()
        {
            float elapsedTime = 0;
            while (elapsedTime < m_timeFade)
            {
                elapsedTime += Time.deltaTime;
                // Lerps from the current scale each frame, so the growth front-loads and eases
                // out. Example: a 0.5 ratio on a half-grown text closes half of the remaining gap.
                // The last step reaches the recorded scale exactly.
                m_text.localScale = new Vector3(Mathf.Lerp(m_text.localScale.x, m_inititalScaleSize.x, elapsedTime / m_timeFade),
                                                Mathf.Lerp(m_text.localScale.y, m_inititalScaleSize.y, elapsedTime / m_timeFade),
                                                Mathf.Lerp(m_text.localScale.z, m_inititalScaleSize.z, elapsedTime / m_timeFade));
                yield return null;
            }
        }
    }
}
