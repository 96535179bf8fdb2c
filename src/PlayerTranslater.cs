/*
 * Moves a rigidbody in a straight line from a recorded player position to a target according to a
 * ratio.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;

public class PlayerTranslater : MonoBehaviour
{
    public Transform m_Target;
    public Rigidbody2D m_Rigidbody;

    Vector3 m_StartPosition;
    public void SetPlayerStartPosition(GameObject player)
    {
        m_StartPosition = player.transform.position;
    }

    public void SetPlayerPosition(float ratio)
    {
        // Vector3.Lerp clamps the ratio, and assigning to Rigidbody2D.position keeps only x and y.
        m_Rigidbody.position = Vector3.Lerp(m_StartPosition, m_Target.transform.position, ratio);
    }
}
