/*
 * Builds a hinge-jointed rope at start and draws it each frame. Links are instantiated as children
 * and chained from the left hook to the right hook's joint, and the line renderer follows the link
 * transforms.
 */
using System.Collections.Generic;
using UnityEngine;

public class RopeBridge : MonoBehaviour
{
    [SerializeField] private int m_numberLinks = 7;

    [SerializeField] public Transform m_LeftPoint;
    [SerializeField] public Transform m_RightPoint;

    [SerializeField] private Rigidbody2D m_hookLeft;
    [SerializeField] private HingeJoint2D m_hingeJoinHookRight;

    [SerializeField] private GameObject m_linkPrefab;
    [SerializeField] private Material m_material;

    public List<Transform> m_Positions = new List<Transform>();
    private LineRenderer m_lineRenderer;

    private void Start()
    {
        GenerateRope();
        m_lineRenderer = GetComponent<LineRenderer>();
        m_lineRenderer.material = m_material;
        // The line has one point per link; the hooks themselves are not drawn.
        m_lineRenderer.positionCount = m_numberLinks;
    }

    private void GenerateRope()
    {
        Rigidbody2D previousRB = m_hookLeft;
        for (int i = 0; i < m_numberLinks; i++)
        {
            // Each link's hinge connects to the body before it, so 7 links chain hookLeft, link 0
            // through link 6, and the right hook's hinge is then attached to link 6.
            GameObject link = Instantiate(m_linkPrefab, transform);

            HingeJoint2D hingeJoin2D = link.GetComponent<HingeJoint2D>();
            hingeJoin2D.connectedBody = previousRB;
            previousRB = link.GetComponent<Rigidbody2D>();
            m_Positions.Add(link.transform);
        }
        m_hingeJoinHookRight.connectedBody = previousRB;
    }

    void Update()
    {
        SetLineRenderer();
    }

    private void SetLineRenderer()
    {
        Vector3[] positions = new Vector3[m_Positions.Count];
        for(int i = 0;i < m_Positions.Count;i++)
        {
            positions[i] = m_Positions[i].position;
        }
        m_lineRenderer.SetPositions(positions);
    }
}
