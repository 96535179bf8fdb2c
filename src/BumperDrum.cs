using System.Collections;
using UnityEngine;
using com.brirorex.spear;

public class BumperDrum : Stabbable
{
    // get the player settings
    public PlayerSettings m_PlayerSettings;

    [SerializeField, Range(0, 360)]
    private float m_angleProjection;
    [SerializeField]
    private float m_strenghtImpulsion;

    [SerializeField]
    private Transform m_center;

    [SerializeField]
    private E_GDTest e_GDTest;

    [SerializeField]
    private RippleEffectData m_rippleEffectData;
    [SerializeField]
    private VibrationData m_vibrationData;


    [SerializeField]
    private SoundGlobalParameter chords;



    [SerializeField]
    private string prefixSound = "Drum_hit_";

    [SerializeField]
    private GameObject m_membraneIdle;


    // Get player character
    [SerializeField]
    private PlayerCharacter m_player;

    // define some variables
    private Vector2 dir;
    private float m_angle;
    private bool m_activated;

    public System.Action OnEnter;

    [SerializeField]
    private float m_delayToReposition = 0.5f;

    protected override void Start()
    {
        // get bloc 
        base.Start();

        // Get player character
        m_player = GameManager.Instance.Player;

        m_player.OnStab.AddListener(PlayerCheckDirStab);

        // set the recoil 
        m_angle = m_angleProjection * Mathf.Deg2Rad;

        recoilDir = new Vector2(Mathf.Cos(m_angle), Mathf.Sin(m_angle));
    }

    // take the player to the center
    private IEnumerator C_PlayerGoToCenter()
    {
        float elapsedTime = 0f;
        Vector3 startPos = m_player.transform.position;
        while (elapsedTime < m_delayToReposition)
        {
            elapsedTime += Time.deltaTime;

            m_player.transform.position =
            Vector3.Lerp(startPos, m_center.position, elapsedTime / m_delayToReposition);
            yield return null;
        }
        m_player.transform.position = m_center.position;

        // make the player interact
        DrumPlayer();
    }

    public void PlaydrumSound()
    {
        var index = (int)chords.CurrentValue;

        nAudio.AudioManager.Instance.PlayOneShot(prefixSound + index.ToString(), transform.position);
    }

    private IEnumerator C_AnimationDrum()
    {
        float elapsedTime = 0f;

        m_membraneIdle.SetActive(false);

        while (elapsedTime < 0.1f)
        {
            elapsedTime += Time.deltaTime;

            transform.localScale =
            Vector2.Lerp(Vector2.one, new Vector2(1, 0.75f), elapsedTime / 0.1f);

            yield return null;
        }

        StartCoroutine(C_AnimationUnDrum());
    }

    private IEnumerator C_AnimationUnDrum()
    {
        float elapsedTime = 0f;

        while (elapsedTime < 0.1f)
        {
            elapsedTime += Time.deltaTime;

            transform.localScale =
            Vector2.Lerp(new Vector2(1, 0.75f), Vector2.one, elapsedTime / 0.1f);

            yield return null;
        }

        m_activated = false;
        m_membraneIdle.SetActive(true);
    }

    /// <summary>
    /// drum the player
    /// </summary>
    public void DrumPlayer()
    {
        OnStabbedEvent?.Invoke();


        // stop the player and apply force
        m_player.m_MoveVector = Vector2.zero;
        m_player.m_characterController2D.m_ExternalForce = Vector2.zero;

        // start the coroutine
        StartCoroutine(C_AnimationDrum());

        // define if the player act after a drum
        m_player.m_HasDashed = !m_player.m_Settings.ResetOnBounce;


        // apply the recoil force
        m_player.SetActionDrum(-recoilDir.normalized * m_strenghtImpulsion, m_PlayerSettings.DrumDeceleration, m_PlayerSettings.DrumInputDeceleration);


        EffectManager.Instance.OtherEffectsManager.SetDataRippleEffect(m_rippleEffectData);
        EffectManager.Instance.OtherEffectsManager.RippleEffect(m_player.transform);

        EffectManager.Instance.VibrationManager.SetData(m_vibrationData);
    }

    /// <summary>
    /// the stab function of the drum bumper
    /// </summary>
    /// <param name="player"></param>
    public override void OnStabbed(PlayerCharacter player, RaycastHit2D raycastHit2D)
    {
        // get the current player
        m_player = player;

        // if the player stabs down on the top, reposition player
        if (dir == Vector2.down && !m_activated)
        {
            RepositionPlayer();
            return;
        }

        // get the signed angle of the collider and compare it to the rotation of the drum
        if (m_player.transform.position.x - raycastHit2D.point.x > 0 &&
            transform.rotation.z < 0 ||
            m_player.transform.position.x - raycastHit2D.point.x < 0 &&
            transform.rotation.z > 0)
        {
            if (!m_activated)
            {
                RepositionPlayer();
            }
        }
    }

    /// <summary>
    /// reposition player where they can drum
    /// </summary>
    private void RepositionPlayer()
    {
        // if the player try to swing with the top, return
        if (dir == Vector2.up) return;

        // define if the player's direction is the right direction
        m_player.UpdateFacing(Vector2.SignedAngle(Vector2.up, recoilDir) < 0 ? true : false);

        // define if the player can drum smoothly 
        m_activated = true;
        
        if (e_GDTest == E_GDTest.DontRepositionPlayer)
        {
            DrumPlayer();

            return;
        };

        StartCoroutine(C_PlayerGoToCenter());

    }
    private Vector2 recoilDir;
    /// <summary>
    /// the trigger hit box calling this function
    /// </summary>
    public void ActivateDrum()
    {
        m_player = GameManager.Instance.Player;

        //If du haut
        if (dir == Vector2.down && !m_activated)
        {
            m_player.OnResetStabAttack?.Invoke();
            RepositionPlayer();

        }
        //ELSE If  la direction du drum = direction du player
        else if (Mathf.Sign(m_player.GetFacing()) == Mathf.Sign(recoilDir.x) && !m_activated)
        {
            m_player.OnResetStabAttack?.Invoke();
            RepositionPlayer();

        }
    }

    private void PlayerCheckDirStab(Vector2 dirPlayer)
    {
        dir = dirPlayer;
    }

    private void OnDrawGizmosSelected()
    {
        // deifne the recoil length
        m_angle = m_angleProjection * Mathf.Deg2Rad;
        Vector2 recoilDir = new Vector2(Mathf.Cos(m_angle), Mathf.Sin(m_angle));

        recoilDir = -recoilDir * 5;
        Debug.DrawRay(transform.position, recoilDir, Color.red);
    }
}
