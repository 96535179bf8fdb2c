/*
 * Switches a room's visual container between an asleep and an awake hub object, and reverts to
 * asleep whenever GameManager raises OnResetGame; both objects start hidden.
 */
using UnityEngine;

public class HubRoom : MonoBehaviour
{
    [SerializeField]
    public Room m_room;
    [SerializeField]
    public GameObject m_hubAsleep;
    [SerializeField]
    public GameObject m_hubAwake;

    private void Start()
    {
        GameManager.OnResetGame += ActiveHubAsleep;
        m_hubAwake.SetActive(false);
        m_hubAsleep.SetActive(false);
    }

    private void OnDestroy()
    {
        // Unsubscribes so the static event stops calling into this destroyed component.
        GameManager.OnResetGame -= ActiveHubAsleep;
    }

    [ContextMenu("Asleep")]
    public void ActiveHubAsleep()
    {
        m_room.ContainerGraphicVisual = m_hubAsleep.transform;
        m_hubAwake.SetActive(false);
    }

    [ContextMenu("Awake")]
    public void ActiveHubAwake()
    {
        m_room.ContainerGraphicVisual = m_hubAwake.transform;
        m_hubAsleep.SetActive(false);
    }
}
