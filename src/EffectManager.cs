/*
 * Exposes one scene-wide instance that hands out four effect components assigned in the Inspector:
 * shake, zoom, other effects and vibration. Callers reach them through EffectManager.Instance,
 * which Awake sets and OnDestroy clears.
 */
using UnityEngine;
/// <summary>
/// EffectManager is manager for graphics effect on the game .
/// </summary>
public class EffectManager : MonoBehaviour
{
    #region Getters/Setters
    public ShakeManager ShakeManager
    {
        get
        {
            return _shakeManager;
        }
    }

    public ZoomManager ZoomManager
    {
        get
        {
            return _zoomManager;
        }
    }

    public OtherEffectsManager OtherEffectsManager
    {
        get
        {
            return _otherEffectManager;
        }
    }

    public VibrationManager VibrationManager
    {
        get
        {
            return _vibrationManager;
        }
    }
    #endregion
    #region Fields
    [SerializeField] private ShakeManager _shakeManager;
    [SerializeField] private ZoomManager _zoomManager;

    [SerializeField] private OtherEffectsManager _otherEffectManager;
    [SerializeField] private VibrationManager _vibrationManager;
    #endregion
    #region Singleton
    private static EffectManager m_instance;
    public static EffectManager Instance
    {
        get
        {
            return m_instance;
        }
    }
    private void Awake()
    {
        // A second EffectManager destroys its own GameObject and returns before touching
        // m_instance, so the first one keeps the slot. Instance stays null until an Awake has run.
        if (m_instance)
        {
            Destroy(gameObject);
            return;
        }

        m_instance = this;
    }

    private void OnDestroy()
    {
        if (this == m_instance)
        {
            m_instance = null;
        }
    }
    #endregion
}
