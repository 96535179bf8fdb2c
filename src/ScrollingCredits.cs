/*
 * Scrolls a RectTransform upward at m_speed units per second and snaps it back to its starting
 * position once the end marker reaches the max marker, so the content loops. The start position is
 * recorded on enable and restored on disable.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollingCredits : MonoBehaviour
{
	[SerializeField]
    private float m_speed = 2f; // animation speed
    [SerializeField]
    private RectTransform m_partitionWorker;
    [SerializeField]
    private RectTransform m_maskParent;
    private Vector3 m_startPositionWorker;
    [SerializeField]
    private RectTransform m_maxPoint;
    [SerializeField]
    private RectTransform m_endPoint;

    private void OnEnable()
    {
        m_startPositionWorker = m_partitionWorker.position;
    }

    private void OnDisable()
    {
        m_partitionWorker.position = m_startPositionWorker;
    }

    // Update is called once per frame
    void Update()
    {
        // Reset happens only if m_endPoint's world y rises to m_maxPoint. If it never gets there,
        // the content keeps scrolling.
        if(m_endPoint.position.y >= m_maxPoint.position.y)
        {
            m_partitionWorker.position = m_startPositionWorker;
        }
        m_partitionWorker.position += Vector3.up * m_speed * Time.deltaTime;
    }
}
