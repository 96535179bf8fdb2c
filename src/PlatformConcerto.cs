/*
 * Starts a moving platform in the concerto room and switches the player into its platform action.
 */
using UnityEngine;
using com.brirorex.spear;

public class PlatformConcerto : MonoBehaviour
{
    #region Serialized Var

    [SerializeField]
    MovingPlatform m_movingPlatform;

    [SerializeField]
    ConcertoRoom m_concertoRoom;

    #endregion Serialized Var

    private void Start()
    {
        // Registered in Start and removed in OnDestroy, so the platform's event holds no listener
        // for a destroyed object.
        m_movingPlatform.OnEndPattern.AddListener(OnEndPattern);
    }

    private void OnDestroy()
    {
        m_movingPlatform.OnEndPattern.RemoveListener(OnEndPattern);
    }

    public void OnEndPattern()
    {
    }

    public void OnActivatePlatform()
    {
        // Node world positions are computed before movement starts.
        m_movingPlatform.ComputeWorldNodesPosition();
        m_movingPlatform.StartMoving();
        GameManager.Instance.Player.SetActionPlatformConcerto();
    }
}
