/*
 * Snaps tiles to a grid of cells and keeps lists of the tiles under it. ViewPositionToGridPosition
 * floors a position to a cell corner, and GridPositionToViewPosition moves it to the cell centre.
 * The SnapPosition overloads combine the two, shifting by half a cell before and after so
 * whole-number tile sizes land on grid lines instead of centres. Both tile lists are static, so
 * every Grid shares them and they hold only the result of the latest fill.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;

public class Grid : MonoBehaviour
{
    [SerializeField] private Vector2 _gridSize = new Vector2(0.5f, 0.5f);
    [SerializeField] private Vector2 _cellSize = new Vector2(1f, 1f);
    [SerializeField] private int _spacingLine = 2;
    [SerializeField] private Color _lightLine = Color.white;
    [SerializeField] private Color _heavyLine = Color.red;

    public Vector2 GridSize => _gridSize;
    public Vector2 CellSize => _cellSize;

    public int SpacingLine => _spacingLine;

    public Color LightLine { get => _lightLine; set => _lightLine = value; }
    public Color HeavyLine { get => _heavyLine; set => _heavyLine = value; }

    public static List<GameObject> m_TilesGameObject = new List<GameObject>();
    public static List<Tile> m_Tiles = new List<Tile>();


    [SerializeField] private GameObject _prefabRoom;
    public GameObject PrefabRoom { get => _prefabRoom; set => _prefabRoom = value; }

    
    /// <summary>
    /// Lists only direct children, adding each child's GameObject once after clearing the shared
    /// list.
    /// </summary>
    public void GetAllTilesGameObjectInGrid()
    {
        m_TilesGameObject.Clear();
        foreach (Transform PosGameAsset in transform)
        {
            m_TilesGameObject.Add(PosGameAsset.gameObject);
        }
    }

    public void GetAllTilesInGrid()
    {
        m_Tiles.Clear();

        // Finds Tile components on this object and on all descendants at any depth; this overload
        // skips inactive ones.
        Tile[] allTilesInGrid = GetComponentsInChildren<Tile>();

        foreach(Tile tile in allTilesInGrid)
        {
            m_Tiles.Add(tile);
        }
    
        Debug.Log("Game object founded : "+m_Tiles.Count);
    }

    public Vector3 ViewPositionToGridPosition(Vector3 posElement)
    {
        // Floors to the cell below, negatives included: with a cell of 1, x 2.7 gives 2 and x -0.3
        // gives -1. The result has z 0.
        float posX = Mathf.FloorToInt(posElement.x / _cellSize.x) * _cellSize.x;
        float posY = Mathf.FloorToInt(posElement.y / _cellSize.y) * _cellSize.y;
        
        return new Vector3(posX,posY);
    }

    public Vector3 GridPositionToViewPosition(Vector3 gridPosition, float sizeX, float sizeY)
    {
        // Adding half a cell moves the corner to the cell centre.
        float posX = gridPosition.x + _cellSize.x / 2;
        float posY = gridPosition.y + _cellSize.y / 2;

        return new Vector3(posX,posY);
    }

    public Vector3 SnapPosition(Transform target,Vector3 newPositionHandle)
    {
        Vector3 newPos = newPositionHandle;

        // Tile size scaled by local scale, so a 1 by 2 tile scaled by 2 counts as 2 by 4. The
        // target must carry a Tile.
        Vector2 sizeWithScale = target.GetComponent<Tile>().m_sizeTile;
        sizeWithScale = sizeWithScale * (Vector2) target.localScale;

        // For a whole-number width, subtracting half a cell, flooring, then adding a full cell
        // back rounds to the nearest grid line. With cell 1, x 3.3 becomes 2.8, floors to 2, and
        // ends at 3. A fractional width keeps the centre, so 3.3 gives 3.5.
        if(sizeWithScale.x % 1 == 0)
        {
            newPos.x -= CellSize.x / 2;
        }

        // Same on y with the signs swapped, which also rounds to the nearest line: y 3.3 becomes
        // 3.8, floors to 3, centres at 3.5, and ends at 3.
        if(sizeWithScale.y % 1 == 0)
        {
            newPos.y += CellSize.y / 2;
        }

        Vector3 gridPosition = ViewPositionToGridPosition(newPos);

        Vector3 viewPosition = GridPositionToViewPosition(gridPosition,sizeWithScale.x,sizeWithScale.y);

        if(sizeWithScale.x % 1 == 0)
        {
            viewPosition.x += CellSize.x / 2;
        }

        if(sizeWithScale.y % 1 == 0)
        {
            viewPosition.y -= CellSize.y / 2;
        }

        return viewPosition;
    }

    public Vector3 SnapPosition(Transform target)
    {
        // Always rounds to the nearest grid line on both axes, whatever the tile size.
        Vector3 newPos = target.position;

        newPos.x -= CellSize.x / 2;
        newPos.y += CellSize.y / 2;

        Vector3 gridPosition = ViewPositionToGridPosition(newPos);

        Vector3 viewPosition = GridPositionToViewPosition(gridPosition,0,0);

        viewPosition.x += CellSize.x / 2;
        viewPosition.y -= CellSize.y / 2;

        return viewPosition;
    }

}
