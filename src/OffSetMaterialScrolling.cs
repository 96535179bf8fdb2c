/*
 * Scrolls the main texture of a mesh's material along one axis at m_speed times m_sens units per
 * second.
 */
using UnityEngine;

public class OffSetMaterialScrolling : MonoBehaviour
{
    Vector2 offset = Vector2.zero;
    Material m_material;

    [SerializeField]
    MeshRenderer m_meshRenderer;

    [SerializeField]
    E_OrientationScrollingType m_type;

    [SerializeField]
    float m_speed;

    public void UpdateSens(int value)
    {
        m_sens = value;
    }

    [SerializeField]
    float m_sens = 1;

    private void Start()
    {
        // Renderer.material gives this renderer its own material instance, so the offset change
        // doesn't reach other renderers sharing the material.
        m_material = m_meshRenderer.material;
    }

    private void Update()
    {
        // Any type other than Horizontal scrolls vertically.
        if (m_type == E_OrientationScrollingType.Horizontal)
        {
            offset.x += m_speed * m_sens * Time.deltaTime;
        }
        else
        {
            offset.y += m_speed * m_sens * Time.deltaTime;
        }

        m_material.mainTextureOffset = offset;
    }
}
