/*
 * Keeps one scene-wide instance that exposes the player, camera and grid set in the Inspector,
 * reads the pause button from Rewired player 0 every frame and routes it to UIManager, and tracks
 * whether a cinematic is running. Awake takes the singleton slot and subscribes to Rewired
 * controller events, and OnDestroy unsubscribes only for that same instance. StartGame runs the
 * static OnResetGame callbacks first, then the intro cutscene setup, then switches the camera to
 * follow the player.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Rewired;
using com.brirorex.spear;

/// <summary>
/// GameManager holds the player, the camera and the grid, and handles pause input and cinematic state
/// </summary>
public class GameManager : MonoBehaviour
{
    #region Getters
    public PlayerCharacter Player
    {
        get
        {
            return m_Player;
        }
    }

    public MainCamera MainCamera
    {
        get
        {
            return m_MainCamera;
        }
    }

    public GameObject Grid
    {
        get
        {
            return m_grid;
        }
    }

    public bool InputPause
    {
        get
        {
            // GetButtonDown is true only in the frame the button goes down, so both checks in
            // Update read the same value.
            return m_playerRewired.GetButtonDown(m_pauseButton);
        }
    }
    #endregion
    #region Fields
    [SerializeField] private PlayerCharacter m_Player;
    [SerializeField] private MainCamera m_MainCamera;
    [SerializeField] private GameObject m_grid;
    [SerializeField] private InputPlayerSetter m_inputPlayerSetter;
    [SerializeField] private GameObject m_cinematicIntro;
    [SerializeField] private CustomTimeLine m_cutsceneIntro;

    public Rewired.Player m_playerRewired;

    [Header("Rewired")]
    [ActionIdProperty(typeof(RewiredConsts.Action))]
    [SerializeField] private int m_pauseButton;

    public bool isInPause = false;
    public bool isInCinematic = false;
    public bool isCustomTimeLineActive = false;

    /// <summary>
    /// Being static, handlers stay attached across scene loads until they remove themselves.
    /// </summary>
    [SerializeField] public static Action OnResetGame;
     #endregion 
    #region Singleton
    static private GameManager m_instance;
    static public GameManager Instance
    {
        get
        {
            return m_instance;
        }
    }
    private void Awake()
    {
        if (m_instance)
        {
            Destroy(gameObject);
            return;
        }

        m_instance = this;
        m_playerRewired = ReInput.players.GetPlayer(0);
        ReInput.ControllerDisconnectedEvent += DetachController;

        ReInput.ControllerConnectedEvent += ReAttachController;
    }

    private void Start()
    {
        // With vSyncCount set to 1, Unity ignores targetFrameRate and paces frames to the display
        // refresh.
        Application.targetFrameRate = 60;
        QualitySettings.vSyncCount = 1;
    }

    #endregion

    /// <summary>
    /// StartGame is called when play -> Level() is pressed or respawn or continue
    /// </summary>
    public void StartGame()
    {
        OnResetGame?.Invoke();
        m_cutsceneIntro.SetActionTimeLine();
        m_MainCamera.SetModeFollowPlayer();
    }

    public void LoadScene(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
        // SceneManager.LoadScene completes at the end of the frame, so this timeScale reset
        // carries into the new scene.
        Time.timeScale = 1;
    }

    private void Update()
    {
        // Pause opens only outside cinematics and only when the main menu is not up. During a
        // cinematic the same press shows the pop-in instead, whatever the menu state.
        if (InputPause && isInCinematic==false && !UIManager.Instance.isMainMenuActive)
        {
            UIManager.Instance.Pause();
        }

        if (InputPause && isInCinematic == true)
        {
            UIManager.Instance.ActivePauseDisablePopIn();
        }
    }
 
    public void SetInCinematic()
    {
        isInCinematic = true;
    }
    public void UnSetInCinematic()
    {
        // While a custom timeline is active, the cinematic flag stays set, so pause presses keep
        // going to the pop-in.
        if (isCustomTimeLineActive)
            return;
        isInCinematic = false;
    }


    private void OnDestroy()
    {
        if (this == m_instance)
        {
            m_instance = null;
            ReInput.ControllerDisconnectedEvent -= DetachController;
            ReInput.ControllerConnectedEvent -= ReAttachController;
        }
    }

    // event function for disconnect controller
    private void DetachController(ControllerStatusChangedEventArgs arg)
    {

    }

    // event function for connect controler
    private void ReAttachController(ControllerStatusChangedEventArgs arg)
    {
        
    }

    private void OnApplicationQuit()
    {
      
    }
}
