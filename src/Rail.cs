/*
 * Base for trigger rails built on a UnitPath. On Awake it can resize its BoxCollider2D to the
 * rectangle spanned by the path's points, so the trigger covers the rail. RailCamera and RailZoom
 * add the enter and exit events.
 */
using nPath;
using UnityEngine;

public class Rail : MonoBehaviour
{
    [SerializeField]
    private BoxCollider2D m_boxCollider = null;
    [SerializeField]
    private bool m_activateAutoFitBoxCollider = false;
    [SerializeField]
    public UnitPath m_path = null;

    public E_TypeRail typeRail = E_TypeRail.Horizontal;

    private void Awake()
    {
        GetAllChildNodes();
    }

    public void GetAllChildNodes()
    {
        // Auto-fit is opt-in; otherwise the collider keeps its authored size.
        if (m_activateAutoFitBoxCollider)
        {
            FitColliderWithPoint();
        }
    }

    private void FitColliderWithPoint()
    {
        // An empty path leaves the collider untouched.
        if (m_path.m_path.m_pathPoints.Count > 0)
        {
            Vector3 minPoint, maxPoint, minPointX, maxPointX, minPointY, maxPointY;

            minPoint = maxPoint = minPointX = maxPointX = minPointY = maxPointY
                        = m_path.m_path.m_pathPoints[0].transform.position;


            // Only the x and y extremes matter. Example: points (0,0), (10,4) and (6,-2) give
            // centre (5,1) and size (10,6); with the rail at (2,0), the offset becomes (3,1)
            // because it is relative to the transform.
            for (int i = 0; i < m_path.m_path.m_pathPoints.Count; i++)
            {
                Vector3 currentPoint = m_path.m_path.m_pathPoints[i].transform.position;

                if (currentPoint.x < minPointX.x) minPointX = currentPoint;
                if (currentPoint.x > maxPointX.x) maxPointX = currentPoint;
                if (currentPoint.y < minPointY.y) minPointY = currentPoint;
                if (currentPoint.y > maxPointY.y) maxPointY = currentPoint;
            }

            // Calcul position offset
            Vector3 colliderOffset = new Vector3
            (
                (maxPointX.x - minPointX.x) / 2f + minPointX.x,
                (maxPointY.y - minPointY.y) / 2f + minPointY.y,
                0);

            // Set position offset
            m_boxCollider.offset = colliderOffset - transform.position;



            // Set collider size
            m_boxCollider.size = new Vector2(maxPointX.x - minPointX.x, maxPointY.y - minPointY.y);
        }
    }
}
