using UnityEngine;


[SelectionBase]
public class Tile : MonoBehaviour
{
    [SerializeField] public BoxCollider2D colliderEditor;
    public Vector2 m_sizeTile = Vector2.one; //Option for the size of tile (1,2,2,0.5 respectively on x and y). We multiply this with scale attribute in snapping

    [HideInInspector] public Vector3 m_LastPositionSnapGroup;

    private void Awake()
    {
        enabled = false;
    }
}
