/*
 * Sets only the alpha of the referenced SpriteRenderer's colour and keeps its red, green and blue
 * unchanged.
 */
using UnityEngine;

namespace com.brirorex.spear {
    public class AlphaSetter : MonoBehaviour
    {
        [SerializeField] private SpriteRenderer m_SpriteRenderer;
        
        public void SetAlpha(float alpha)
        {
            Color color = m_SpriteRenderer.color;
            color.a = alpha;
            m_SpriteRenderer.color = color;
        }


    }
}
