/*
 * Drives a 2D platformer player as a state machine: every FixedUpdate invokes the current doAction
 * delegate, and each SetAction* method swaps in another per-step method (ground, coyote fall,
 * airborne, propel, stick, launch, reset, dash, violin, elevator, zipline, void). Velocity lives
 * in m_MoveVector, which Move hands to CharacterController2D scaled by the fixed step and also
 * mirrors into Animator parameters through cached hashes. Death and teleport run through the
 * shared fade effect: listeners added in Dead or TeleportPlayer fire Revive, ReviveAnim,
 * UnlockPlayer and UnSetInCinematic at fade milestones and each removes itself. Input is read only
 * through m_PlayerControlsSetting, and instances flagged isShadow skip sounds, camera changes,
 * reset-game handling and death.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using nAudio;

namespace com.brirorex.spear
{
    /// <summary>
    /// Requires a CharacterController2D, which Awake fetches; SelectionBase makes the editor select
    /// this object when one of its child sprites is clicked in the scene view.
    /// </summary>
    [RequireComponent(typeof(CharacterController2D))]
    [SelectionBase]
    public class PlayerCharacter : MonoBehaviour
    {

        #region definition

        #region Rewired
        /// <summary>
        /// m_PlayerControlsSetting is the only control set read by the state methods; the other two
        /// are swapped into it at fixed points of the death, teleport and elevator flows.
        /// </summary>
        [Header("Rewired")]

        public PlayerControls m_PlayerControlsSetting;
        /// <summary>
        /// Installed by TeleportPlayer and SetActionElevator while the player is being moved by
        /// script.
        /// </summary>
        public PlayerControls m_PlayerControlsSettingDeath;
        /// <summary>
        /// Installed by UnlockPlayer once a death fade, teleport or elevator ride finishes.
        /// </summary>
        public PlayerControls m_PlayerControlsSettingRespawn;
        #endregion

        #region Components
        [Header("Component")]
        public PlayerSettings m_Settings;
        /// <summary>
        /// Placed at the contact point when sticking, with its right axis set to the surface normal
        /// and its parent set to the object hit; stick, launch, reset and boost all measure from
        /// its position and right axis.
        /// </summary>
        public Transform m_HitPoint;
        [SerializeField] protected SpriteRenderer m_spriteRenderer;
        [SerializeField] protected Animator m_animator;
        [SerializeField] public CharacterController2D m_characterController2D;
        [SerializeField] protected Rigidbody2D m_rigidbody2D;
        [SerializeField] protected CapsuleCollider2D m_capsule;
        /// <summary>
        /// Moved along the bent spear by MoveStick and put back to a fixed local offset when boost
        /// is pressed.
        /// </summary>
        [SerializeField] protected CircleCollider2D m_coinCollider;
        /// <summary>
        /// Only this container is scaled by the Squash coroutine, so the collider keeps its size
        /// during the landing squash.
        /// </summary>
        [SerializeField] protected GameObject m_visualContainer;
        [SerializeField] protected Animator m_partStick;



        /// <summary>
        /// Parameter IDs are hashed once here so the per-step SetFloat/SetBool calls skip string
        /// hashing; each string must match a parameter in the Animator Controller.
        /// </summary>
        readonly protected int m_hashInputStab = Animator.StringToHash("InputStab");
        readonly protected int m_hashHorizontalVelocity = Animator.StringToHash("HorizontalVelocity");
        readonly protected int m_hashVerticalVelocity = Animator.StringToHash("VerticalVelocity");
        readonly protected int m_hashHorizontalAxis = Animator.StringToHash("HorizontalAxis");
        readonly protected int m_hashVerticalAxis = Animator.StringToHash("VerticalAxis");
        readonly protected int m_hashTimeAirborn = Animator.StringToHash("timeAirborn");
        /// <summary>
        /// Hashes the same name as m_hashVerticalAxis, so both fields address one parameter.
        /// </summary>
        readonly protected int m_hashVertical = Animator.StringToHash("VerticalAxis");
        readonly protected int m_hashVelocity = Animator.StringToHash("Velocity");
        readonly protected int m_hashConcerto = Animator.StringToHash("concerto");
        readonly protected int m_hashJump = Animator.StringToHash("jump");
        readonly protected int m_hashStab = Animator.StringToHash("stab");
        readonly protected int m_hashStabTrigger = Animator.StringToHash("stabTrigger");
        readonly protected int m_hashDash = Animator.StringToHash("dash");
        readonly protected int m_hashDashRatio = Animator.StringToHash("DashRatio");
        readonly protected int m_hashOnGround = Animator.StringToHash("onGround");
        readonly protected int m_hashStick = Animator.StringToHash("sticked");
        readonly protected int m_hashSumAngle = Animator.StringToHash("sumAngle");
        readonly protected int m_hashBoost = Animator.StringToHash("boost");
        readonly protected int m_hashHit = Animator.StringToHash("hit");
        readonly protected int m_hashFall = Animator.StringToHash("fall");
        readonly protected int m_hashFacing = Animator.StringToHash("Facing");
        readonly protected int m_hashIsMovingHorizontal = Animator.StringToHash("IsMovingHorizontal");
        readonly protected int m_hashLedgeRaycastHit = Animator.StringToHash("ledgeRaycastHit");
        readonly protected int m_hashIsDead = Animator.StringToHash("IsDead");
        readonly protected int m_hashInZipLine = Animator.StringToHash("onZipLine");
        readonly protected int m_hashBigConcerto = Animator.StringToHash("BigConcerto");
        readonly protected int m_hashBeginPlayViolin = Animator.StringToHash("BeginPlayViolin");
        readonly protected int m_hashInteraction = Animator.StringToHash("Interaction");
        readonly protected int m_hashIsClimbing = Animator.StringToHash("climbing");
        readonly protected int m_hashGroundIdle = Animator.StringToHash("GroundIdle");
        readonly protected int m_hashIdleSpecial = Animator.StringToHash("IdleSpecial");
        readonly protected int m_hashElevator = Animator.StringToHash("Elevator");
        readonly protected int m_hashAirThrusterBlast = Animator.StringToHash("AirThrusterBlast");
        readonly protected int m_hashActivate = Animator.StringToHash("Activate");
        readonly protected int m_hashGreeting = Animator.StringToHash("Greeting");
        readonly protected int m_hashPreGreeting = Animator.StringToHash("PreGreeting");
        readonly protected int m_hashDeath = Animator.StringToHash("Death");
        readonly protected int m_hashRespawn = Animator.StringToHash("Respawn");

        /// <summary>
        /// These IDs are passed with E_PoolObjectName.AnimatorPlayer_FX when spawning pooled
        /// effects, selecting which effect animation is used.
        /// </summary>
        readonly protected int m_launchJumpFX = Animator.StringToHash("LaunchJumpFX");
        readonly protected int m_launchBoostFX = Animator.StringToHash("LaunchBoostFX");
        readonly protected int m_launchRunFX = Animator.StringToHash("LaunchRunFX");
        readonly protected int m_launchLandingFX = Animator.StringToHash("LaunchLandingFX");
        readonly protected int m_launchLittleLandingFX = Animator.StringToHash("LaunchLittleLandingFX");
        readonly protected int m_launchBounceFX = Animator.StringToHash("LaunchBounceFX");
        readonly protected int m_launchStickFX = Animator.StringToHash("LaunchStickFX");


        /// <summary>
        /// Applied by ResetPlayer through UpdateFacing(float): a negative value sets flipX,
        /// anything else clears it; Init sets it back to 1.
        /// </summary>
        protected float facingOnRespawn = 1f;

        #endregion

        #region Ledge
        [Header("Ledge")]
        [SerializeField] private ContactFilter2D contactFilter;
        /// <summary>
        /// Multiplies the capsule width to push the ledge ray origin forward in the facing
        /// direction.
        /// </summary>
        [SerializeField] private float m_ledgeRaycastLengthCoef;
        /// <summary>
        /// Added twice to the ledge ray length, below the half-width of the capsule.
        /// </summary>
        [SerializeField] private float m_ledgeRaycastDistance;
        /// <summary>
        /// Receives hits from the non-allocating Physics2D.Raycast in DoActionGround; only the
        /// returned count is used, so five slots are enough.
        /// </summary>
        [SerializeField] private RaycastHit2D[] m_HitBuffer = new RaycastHit2D[5];
        #endregion

        #region Interaction
        /// <summary>
        /// Seconds the player must stop running before the Interaction animator bool may turn true;
        /// see UpdateInteractionTimer.
        /// </summary>
        [Header("Interaction")]
        [SerializeField] private float m_durationWaitBeforInteraction;
        #endregion


        #region Idle
        /// <summary>
        /// Seconds of standing still before a coin flip may fire the IdleSpecial trigger.
        /// </summary>
        [Header("Idle")]
        [SerializeField] private float m_durationIdleSpecial;
        #endregion

        #region VFX
        [Header("VFX")]
        [SerializeField] protected TrailRenderer m_vfxTrail;
        [SerializeField] protected ParticleSystem m_vfxTrailNote;
        [SerializeField] protected ParticleSystem m_vfxParticlePlayViolinPart;
        [SerializeField] protected Animator m_vfxParticlePlayViolin;
        /// <summary>
        /// Accumulates fixed steps between ghost sprites and is zeroed whenever one is spawned.
        /// </summary>
        protected float m_elapsedTimeGhostTrail = 0f;

        [Header("Ghost Trail")]
        [SerializeField] protected float m_timeBetweenGhostTrail = 0.05f;
        [SerializeField] protected float m_durationGhostTrail = 0.26f;
        [SerializeField] protected bool m_enableGhostTrail = true;
        /// <summary>
        /// When true, SetActionDash also fires a spring zoom with the settings' dash data.
        /// </summary>
        [SerializeField] protected bool m_enableSpringZoomOnDash = true;
        #endregion

        #region Skip Cinematic
        /// <summary>
        /// When set, Start calls Init directly instead of waiting in the void state.
        /// </summary>
        [SerializeField] protected bool m_skipCinematic = false;
        #endregion

        #region Play Violin
        [Header("Play Violin")]
        bool m_isWaitingEndViolin = false;
        /// <summary>
        /// Blocks DoActionGround from entering the violin state; Dead sets it and Revive clears it.
        /// </summary>
        bool m_lockPlayViolin = false;
        #endregion

        #region Sound
        /// <summary>
        /// Suffixed with the integer part of the chords parameter, so a value of 2 plays
        /// "Player_Die 2" and "Player_Respawn 2".
        /// </summary>
        public string prefixDieSound = "Player_Die ";
        public string prefixRespawnSound = "Player_Respawn ";

        /// <summary>
        /// Percentage of the fade-in at which OnRespawn fires; 20 means once a fifth of the fade-in
        /// has elapsed.
        /// </summary>
        [SerializeField] private float respawnDelayPourcent = 20f ;
        #endregion

        [Header("Teleport")]
        public bool m_isTeleporting = false;

        /// <summary>
        /// Starts large so the buffered boost direction counts as expired until MoveStick first
        /// zeroes it.
        /// </summary>
        private float m_bufferBoostElapsedTime = 999;


        [Header("Event")]
        public System.Action<PlayerCharacter> OnUnStick;
        /// <summary>
        /// These events are static, so every player instance, shadows included, raises and hears
        /// the same delegates.
        /// </summary>
        public static System.Action OnZipline; 
        public static System.Action<Color> OnSetAction;
        public static System.Action OnInit;
        public static System.Action OnGround;
        /// <summary>
        /// One-shot queue: Update invokes it once and then clears it, so handlers run on the next
        /// rendered frame only.
        /// </summary>
        public static System.Action OnNextUpdate;
        /// <summary>
        /// Static, so EndPlayViolinCheck compares the animator to react only to its own.
        /// </summary>
        public static System.Action<Animator> OnEndViolin;

        #region Animations


        /// <summary>
        /// Raised at the start of every BeginPlayViolin, before the sound choice.
        /// </summary>
        [SerializeField] public event System.Action OnPlayViolin;
        #endregion

        #region Sounds
        /// <summary>
        /// Update pushes the player position into this sound's 3D attributes each frame while it is
        /// valid.
        /// </summary>
        public SoundObject player_Blown;
        #endregion


        #endregion

        #region Core

        /// <summary>
        /// Fetches the required components, gives each FollowUp state behaviour on the animator a
        /// reference back to this player (not for shadows), records the spawn as the first
        /// checkpoint and starts with normal gravity.
        /// </summary>
        void Awake()
        {
            m_characterController2D = GetComponent<CharacterController2D>();
            m_capsule = GetComponent<CapsuleCollider2D>();
            if (!isShadow)
            {
                foreach (FollowUp followUp in m_animator.GetBehaviours<FollowUp>())
                    followUp.SetPlayer(this);
            }

            _lastCheckPoint = transform.position;

            m_gravity = m_Settings.Gravity;
        }

        /// <summary>
        /// Subscribes to static checkpoint, kill-zone and violin events; OnDestroy must remove each
        /// one because static delegates outlive this object. For a non-shadow player the final
        /// SetActionVoid runs even after Init, so control stays frozen until OnEndAnimIntro or
        /// another SetAction call; Init still sets facing and raises OnInit.
        /// </summary>
        void Start()
        {
            CheckPoint.OnActiveCheckPoint += SetCheckPoint;
            // Any kill zone calls Dead on every subscribed player; Dead itself returns early for
            // shadows and for a player already dead.
            Killzone.OnDeadZone += Dead;

            ConcertoRoom.OnEndCinematicEvent += EndPlayViolin;
            OnEndViolin += EndPlayViolinCheck;

            if(!isShadow)
            {
                GameManager.OnResetGame += GameManager_OnResetGame;
            }

            if (m_skipCinematic)
            {
                Init();
            }
            else
            {
                SetActionVoid();
            }

            if(!isShadow)
            {
                SetActionVoid();
            }
        }

        /// <summary>
        /// Called at the end of the intro animation: clears leftover state, then SetActionNormal
        /// picks ground or airborne from the current ground check.
        /// </summary>
        public void OnEndAnimIntro()
        {
            ResetPlayer();
            SetActionNormal();
        }

        /// <summary>
        /// A game reset always restarts the player in the airborne state; the next landing switches
        /// to ground.
        /// </summary>
        private void GameManager_OnResetGame()
        {
            ResetPlayer();
            SetActionAirborn();
        }

        /// <summary>
        /// OnEndViolin is shared by all instances, so only the instance owning the animator ends
        /// its violin.
        /// </summary>
        private void EndPlayViolinCheck(Animator animator)
        {
            if (animator == m_animator) EndPlayViolin();
        }

        /// <summary>
        /// Undoes every subscription made in Start, mirroring its shadow check for the reset-game
        /// event.
        /// </summary>
        void OnDestroy()
        {
            m_MoveVector = Vector2.zero;
            CheckPoint.OnActiveCheckPoint -= SetCheckPoint;
            ConcertoRoom.OnEndCinematicEvent -= EndPlayViolin;
            OnEndViolin -= EndPlayViolinCheck;
            if (!isShadow) GameManager.OnResetGame -= GameManager_OnResetGame;
            Killzone.OnDeadZone -= Dead;
        }



        /// <summary>
        /// Runs every rendered frame, unlike the movement which all happens in FixedUpdate.
        /// </summary>
        void Update()
        {
            if(player_Blown && player_Blown.IsValid)
                player_Blown.EventInstance.set3DAttributes(FMODUnity.RuntimeUtils.To3DAttributes(this.transform.position));

            // OnNextUpdate is static, so queued handlers from any instance run here once and the
            // queue is emptied.
            OnNextUpdate?.Invoke();
            OnNextUpdate = null;

        }

        /// <summary>
        /// When the controller reports an obstacle in front, horizontal speed and external force
        /// are zeroed before the state runs so no step pushes into the wall. doAction is assigned
        /// in Start on every path, so it is set before the first physics step.
        /// </summary>
        void FixedUpdate()
        {
            if (CheckForFront())
            {
                m_MoveVector.x = 0f;
                m_characterController2D.m_ExternalForce = Vector2.zero;
            }

            doAction.Invoke();
        }

        private bool CheckForFront()
        {
            return m_characterController2D.IsFront;
        }
        #endregion

        #region RewiredCommand
        public void SetPlayerControls(PlayerControls playerControls)
        {
            m_PlayerControlsSetting = playerControls;
        }

        /// <summary>
        /// Swaps the control set now but defers the teleport to the next Update through
        /// OnNextUpdate.
        /// </summary>
        public void SetPlayerControlsTP(PlayerControls playerControls)
        {
            m_PlayerControlsSetting = playerControls;
            OnNextUpdate += OnNextUpdateSetPlayerControlsTP;
        }

        /// <summary>
        /// Trails are cleared and hidden before teleporting so no streak is drawn between the old
        /// and new positions; SetActionGround turns them back on later.
        /// </summary>
        public void OnNextUpdateSetPlayerControlsTP()
        {
            m_vfxTrail.Clear();
            m_vfxTrailNote.Clear();
            m_vfxTrail.enabled = false;
            m_vfxTrailNote.gameObject.SetActive(false);
            m_characterController2D.Teleport((Vector2)m_PlayerControlsSetting.m_StartPosition);
        }
        #endregion

        #region movement

        /// <summary>
        /// Shared by the state methods: refreshes animator parameters, then moves by velocity times
        /// the fixed step, e.g. x speed 8 with a 0.02 s step moves 0.16 units.
        /// </summary>
        public void Move()
        {
            RefreshAnimatorVelocity();
            m_characterController2D.Move(m_MoveVector * Time.fixedDeltaTime);
        }

        /// <summary>
        /// Horizontal velocity is sent as an absolute value while the facing parameter carries the
        /// direction.
        /// </summary>
        private void RefreshAnimatorVelocity()
        {
            m_animator.SetFloat(m_hashHorizontalVelocity, Mathf.Abs(m_MoveVector.x));
            m_animator.SetFloat(m_hashVerticalVelocity, m_MoveVector.y);
            m_animator.SetFloat(m_hashHorizontalAxis, m_PlayerControlsSetting.InputHorizontalGroundAxisAbsolute);
            m_animator.SetFloat(m_hashVerticalAxis, m_PlayerControlsSetting.MoveVerticalAxis);
            m_animator.SetFloat(m_hashVelocity, m_MoveVector.magnitude);
            m_animator.SetFloat(m_hashFacing, GetFacing());
            m_animator.SetBool(m_hashIsMovingHorizontal, m_MoveVector.x != 0f);

        }
        #endregion

        #region facing

        /// <summary>
        /// Flips only for non-zero input, so releasing the stick keeps the last facing; flipX is
        /// set relative to whether the sprite art faces left.
        /// </summary>
        public void UpdateFacing()
        {
            bool faceLeft = m_PlayerControlsSetting.InputHorizontalGroundAxisAbsolute < 0f;
            bool faceRight = m_PlayerControlsSetting.InputHorizontalGroundAxisAbsolute > 0f;

            if (faceLeft)
            {
                m_spriteRenderer.flipX = !m_Settings.SpriteOriginallyFacesLeft;
            }
            else if (faceRight)
            {
                m_spriteRenderer.flipX = m_Settings.SpriteOriginallyFacesLeft;
            }

        }

        /// <summary>
        /// Same rule as the input version but driven by a bool, so the player can be turned without
        /// input.
        /// </summary>
        public void UpdateFacing(bool faceLeft)
        {
            if (faceLeft)
            {
                m_spriteRenderer.flipX = !m_Settings.SpriteOriginallyFacesLeft;
            }
            else
            {
                m_spriteRenderer.flipX = m_Settings.SpriteOriginallyFacesLeft;
            }
        }

        public void UpdateFacing(bool flipX, bool flipY)
        {
            m_spriteRenderer.flipX = flipX;
            m_spriteRenderer.flipY = flipY;
        }

        /// <summary>
        /// Sets flipX from the sign alone, ignoring SpriteOriginallyFacesLeft: negative flips, zero
        /// and positive do not.
        /// </summary>
        public void UpdateFacing(float faceLeft)
        {
            m_spriteRenderer.flipX = (faceLeft < 0);
        }

        /// <summary>
        /// While stuck, returns the stab direction's x, which is 0 after a vertical stab; otherwise
        /// returns 1 when the sprite shows its original facing and -1 when flipped.
        /// </summary>
        public float GetFacing()
        {
            if (m_animator.GetBool(m_hashStick))
                return m_stabDir.x;

            if (m_spriteRenderer.flipX == m_Settings.SpriteOriginallyFacesLeft)
            {
                return 1f;
            }
            else
            {
                return -1;
            }
        }

        public void InverseFacing()
        {
            m_spriteRenderer.flipX = !m_spriteRenderer.flipX;
        }

        public void SetFacingRespawn(float newFacingOnRespawn)
        {
            facingOnRespawn = newFacingOnRespawn;
        }
        #endregion

        #region Dead
        /// <summary>
        /// The violin lock and cinematic flag are applied before the guards, so they happen even
        /// for shadows and repeated calls. The rest registers one listener per fade milestone, each
        /// removing itself: Revive at the end of fade-out, ReviveAnim between fades, UnlockPlayer
        /// and UnSetInCinematic at the end of fade-in, and RespawnPlayerSoundEvent on fade-in
        /// progress.
        /// </summary>
        public void Dead()
        {
            
            GameManager.Instance.Player.LockUnlockPlayViolin(true);

            GameManager.Instance.SetInCinematic();

            if (isShadow) return;
            // Without this guard a second kill zone during the fade would register every listener
            // twice.
            if (m_isDead) return;

            m_isDead = true;
            m_MoveVector = Vector2.zero;

            RefreshAnimatorVelocity();

            m_animator.SetBool(m_hashIsDead, m_isDead);
            m_animator.SetBool(m_hashStick, false);
            m_animator.SetBool(m_hashStab, false);
            m_animator.SetTrigger(m_hashDeath);

            // Clears any tilt left by stick or dash so the death animation plays upright.
            m_spriteRenderer.transform.rotation = Quaternion.identity;
            OnDeath?.Invoke();

            EffectManager.Instance.OtherEffectsManager.m_fadeEffect.OnEndFadeOutEffect.AddListener(Revive);
            EffectManager.Instance.OtherEffectsManager.m_fadeEffect.OnEndFadeInEffect.AddListener(UnlockPlayer);
            EffectManager.Instance.OtherEffectsManager.m_fadeEffect.EndFadeInEffect += RespawnPlayerSoundEvent;
            EffectManager.Instance.OtherEffectsManager.m_fadeEffect.OnEndFadeInEffect.AddListener(UnSetInCinematic);
            EffectManager.Instance.OtherEffectsManager.m_fadeEffect.OnEndWaitBetweenFade.AddListener(ReviveAnim);

            EffectManager.Instance.VibrationManager.SetData(m_Settings.VibrationDataDeath);

            // Freezes all movement and input handling while the fade runs.
            SetActionVoid();


            // The death transition data must be set before Fade starts.
            EffectManager.Instance.OtherEffectsManager.m_fadeEffect.SetData(m_Settings.TransitionFxData_Death);
            EffectManager.Instance.OtherEffectsManager.Fade();
        }

        /// <summary>
        /// Runs while the screen is dark at the end of fade-out: resets the room, moves the player
        /// to the last checkpoint, clears state and re-allows the violin. In TeleportPlayer it is
        /// registered before the position delegate, which then overwrites both position and
        /// checkpoint.
        /// </summary>
        public void Revive()
        {
            RoomManager.Instance.m_currentRoom.SetRoom(true);
            EffectManager.Instance.OtherEffectsManager.m_fadeEffect.OnEndFadeOutEffect.RemoveListener(Revive);
            m_characterController2D.Teleport((Vector2)_lastCheckPoint);
            ResetPlayer();
            GameManager.Instance.Player.LockUnlockPlayViolin(false);

        }

        /// <summary>
        /// Runs at the end of fade-in or directly from EndElevator; RemoveListener is harmless when
        /// it was never added. Returns control through the respawn control set.
        /// </summary>
        public void UnlockPlayer()
        {
            SetActionGround();
            m_isDead = false;
            m_animator.SetBool(m_hashIsDead, m_isDead);
            m_animator.SetBool(m_hashRespawn, false);
            EffectManager.Instance.OtherEffectsManager.m_fadeEffect.OnEndFadeInEffect.RemoveListener(UnlockPlayer);

            SetPlayerControls(m_PlayerControlsSettingRespawn);
        }

        void UnSetInCinematic()
        {
            GameManager.Instance.UnSetInCinematic();
            EffectManager.Instance.OtherEffectsManager.m_fadeEffect.OnEndFadeInEffect.RemoveListener(UnSetInCinematic);
        }

        /// <summary>
        /// Runs between fade-out and fade-in so the respawn pose is set before the screen
        /// reappears; ledgeRaycastHit is forced true so no ledge pose is chosen, and UnlockPlayer
        /// clears Respawn later.
        /// </summary>
        void ReviveAnim()
        {
            if (isShadow) return;

            if (CheckForGround())
            {
                m_animator.SetBool(m_hashOnGround, true);

            }
            m_animator.SetBool(m_hashLedgeRaycastHit, true);
            m_animator.SetBool(m_hashRespawn, true);
            EffectManager.Instance.OtherEffectsManager.m_fadeEffect.OnEndWaitBetweenFade.RemoveListener(ReviveAnim);
        }

        /// <summary>
        /// Returns the player to a neutral state: cancels any squash and restores scale, fires
        /// OnResetStabAttack, re-arms dash, zeroes velocity, external force and carried speed,
        /// clears trails and violin effects and resets rotation. flipX is cleared and then
        /// facingOnRespawn is applied last, so it decides the final facing.
        /// </summary>
        public void ResetPlayer()
        {
            if(c_squash != null)
            {
                m_visualContainer.transform.localScale = Vector3.one;
                StopCoroutine(c_squash);
            }
            if (CheckForGround())
            {
                m_animator.SetBool(m_hashOnGround, true);
            }
            OnResetStabAttack?.Invoke();
            m_animator.SetBool(m_hashLedgeRaycastHit,true);
            m_HasDashed = false;
            m_hasLaunched = false;

            m_animator.SetFloat(m_hashHorizontalAxis, 0f);
            m_animator.SetFloat(m_hashVerticalAxis, 0f);
            m_characterController2D.m_ExternalForce = Vector3.zero;
            m_animator.transform.up = Vector3.up;
            m_MoveVector = Vector3.zero;

            m_initialHorizontalSpeed = 0f;
            m_vfxTrail.Clear();
            m_vfxTrailNote.Clear();
            m_vfxParticlePlayViolin.SetBool(m_hashActivate,false);
            m_vfxParticlePlayViolinPart.Stop();
            m_spriteRenderer.flipX = false;
            m_spriteRenderer.flipY = false;
            transform.localRotation = Quaternion.identity;

            m_animator.ResetTrigger(m_hashFall);

            CheckForGround();

            UpdateFacing(facingOnRespawn);
        }

        /// <summary>
        /// Converts fade-in progress to a percentage, e.g. time 0.3 of duration 1.2 gives 25, which
        /// passes the default 20; the handler then unsubscribes itself so OnRespawn fires once per
        /// death.
        /// </summary>
        public void RespawnPlayerSoundEvent(float time, float duration)
        {
            float timeInPourcent = time*100 / duration;

            if (respawnDelayPourcent <=  timeInPourcent)
            {
                EffectManager.Instance.OtherEffectsManager.m_fadeEffect.EndFadeInEffect -= RespawnPlayerSoundEvent;
                OnRespawn.Invoke();
            }
        }

        /// <summary>
        /// Uses the same fade as death without killing the player: Revive and a self-removing
        /// delegate run at the end of fade-out, the cinematic is unset at the end of fade-in, and
        /// UnlockPlayer is added only when asked. Without it, the death control set and current
        /// action remain until something else unlocks the player.
        /// </summary>
        public void TeleportPlayer(Transform transformNewPosition, bool unlockPlayerAtTheEnd)
        {
            ResetPlayer();

            GameManager.Instance.SetInCinematic();


            EffectManager.Instance.OtherEffectsManager.m_fadeEffect.OnEndFadeOutEffect.AddListener(Revive);
            // Declared as null first so the lambda can refer to itself and remove its own
            // listener.
            UnityAction moveToNewPosition = null;
            // Also stores the destination as the checkpoint, so a later death respawns here.
            moveToNewPosition = delegate { _lastCheckPoint = transform.position = transformNewPosition.position; EffectManager.Instance.OtherEffectsManager.m_fadeEffect.OnEndFadeOutEffect.RemoveListener(moveToNewPosition); };
            EffectManager.Instance.OtherEffectsManager.m_fadeEffect.OnEndFadeOutEffect.AddListener(moveToNewPosition);
            EffectManager.Instance.OtherEffectsManager.m_fadeEffect.OnEndFadeInEffect.AddListener(UnSetInCinematic);
            if(unlockPlayerAtTheEnd)
            {
                EffectManager.Instance.OtherEffectsManager.m_fadeEffect.OnEndFadeInEffect.AddListener(UnlockPlayer);
            }
            SetPlayerControls(m_PlayerControlsSettingDeath);
            EffectManager.Instance.OtherEffectsManager.Fade();
        }
        #endregion

        #region Checkpoint

        /// <summary>
        /// Written by Awake, SetCheckPoint and TeleportPlayer; read only by Revive.
        /// </summary>
        protected Vector3 _lastCheckPoint;

        private void SetCheckPoint(Vector3 checkPointPosition)
        {
            _lastCheckPoint = checkPointPosition;
        }

        #endregion

        #region Squash


        /// <summary>
        /// Seconds the landing squash lasts.
        /// </summary>
        public float m_DurationSquash;

        /// <summary>
        /// Compared with m_timeAirborn in SetActionGround, so it acts as a minimum airtime in
        /// seconds before a landing plays the squash and landing effect.
        /// </summary>
        public float m_SquashVelocityThreshold;
        /// <summary>
        /// Sampled on 0..1 progress; the visual height becomes one minus the value, so 0.3 gives 70
        /// percent height.
        /// </summary>
        public AnimationCurve m_CurveSquash;

        protected float m_elapsedTimeSquash;
        protected float m_ratioSquash = 0f;

        protected Coroutine c_squash;

        /// <summary>
        /// Advances progress by frame time until it reaches 1, e.g. a 0.2 s squash at 60 fps takes
        /// about 12 frames, then restores full scale. Callers stop a running squash and reset scale
        /// before starting another, so two never overlap.
        /// </summary>
        IEnumerator Squash()
        {
            m_elapsedTimeSquash = 0f;
            m_ratioSquash = 0f;

            while (m_ratioSquash < 1f)
            {
                m_elapsedTimeSquash += Time.deltaTime;
                m_ratioSquash = m_elapsedTimeSquash / m_DurationSquash;
                m_visualContainer.transform.localScale = (new Vector3(1f, 1f - m_CurveSquash.Evaluate(m_ratioSquash), 1f));
                yield return null;
            }

            m_visualContainer.transform.localScale = Vector3.one;
            StopCoroutine(c_squash);
        }
        #endregion

        #region violin

        protected Rewired.Player m_player;

        #region Animations
        /// <summary>
        /// The per-physics-step behaviour of the current state; FixedUpdate invokes it and each
        /// SetAction method replaces it, so only one state runs per step.
        /// </summary>
        protected event System.Action doAction;

        #endregion

        #region Sounds

        public SoundObject play_violin;
        public SoundObject play_violinConcerto;
        /// <summary>
        /// Set to 1 while playing and back to 0 at the end, only for non-shadow players.
        /// </summary>
        public SoundGlobalParameter play_violinParameter;
        /// <summary>
        /// CurrentValue is truncated by the int cast, so 2.7 selects suffix 2.
        /// </summary>
        public SoundGlobalParameter chords;
        /// <summary>
        /// Set to 0 when a concerto ends in EndPlayViolin.
        /// </summary>
        public SoundGlobalParameter m_phaseEndParameter;
        public SoundObject PlayViolinConcertoRoom;

        public SoundObject Play_violin
        {
            get
            {
                return play_violin;
            }
            set
            {
                play_violin = value;
            }
        }

        public SoundObject Play_violinConcerto
        {
            get
            {
                return play_violinConcerto;
            }
            set
            {
                play_violinConcerto = value;
            }
        }

        /// <summary>
        /// Run-dust timer: a dust effect spawns whenever it reaches 0.4 s while the player moves
        /// horizontally.
        /// </summary>
        float elapsedTimeAnim = 0f;
        #endregion

        /// <summary>
        /// Selects the concerto sound in BeginPlayViolin, routes the ground violin button to
        /// SetActionConcerto and keeps DoActionViolin from treating a button release as the end.
        /// </summary>
        private bool _isInConcerto;

        public bool IsInConcerto
        {
            get
            {
                return _isInConcerto;
            }
            set
            {
                _isInConcerto = value;
            }
        }
        
        public void PlayDieSound()
        {
            if (!isShadow)
            {
                int intChord = (int)chords.CurrentValue;
                AudioManager.Instance.PlayOneShot(prefixDieSound + intChord, this.transform.position);
            }
        }

        public void PlayRespawnSound()
        {
            if (!isShadow)
            {
                int intChord = (int)chords.CurrentValue;
                AudioManager.Instance.PlayOneShot(prefixRespawnSound + intChord, this.transform.position);
            }
        }

        /// <summary>
        /// Sets the flag DoActionGround checks before entering the violin state.
        /// </summary>
        public void LockUnlockPlayViolin(bool lockViolin)
        {
            m_lockPlayViolin = lockViolin;
        }

        /// <summary>
        /// Hides the trails like a teleport, marks the concerto and starts the shared violin setup;
        /// the trails return when EndPlayViolin calls SetActionGround.
        /// </summary>
        public void SetActionConcerto()
        {
            m_animator.SetBool(m_hashBigConcerto, true);
            _isInConcerto = true;
            m_vfxTrail.Clear();
            m_vfxTrailNote.Clear();
            m_vfxTrail.enabled = false;
            m_vfxTrailNote.gameObject.SetActive(false);
            BeginPlayViolin();
        }

        public void SetActionPlayViolin()
        {
            m_animator.SetBool(m_hashConcerto, true);
            m_animator.SetTrigger(m_hashBeginPlayViolin);
            BeginPlayViolin();
        }

        /// <summary>
        /// Plays the concerto sound when in a concerto, otherwise the solo violin unless LockViolin
        /// is set or this is a shadow. Both paths stop the player and switch to DoActionViolin,
        /// which from then on applies only gravity.
        /// </summary>
        public void BeginPlayViolin()
        {
            OnPlayViolin?.Invoke();
            if (!_isInConcerto)
            {
                if (!LockViolin )
                {
                    if (!isShadow)
                    {
                        Play_violin.Play(this.transform);
                    }
                }
            }
            else
            {
                // Tested as a Unity object, so an unassigned field skips the concerto sound.
                if (Play_violinConcerto)
                {
                    Play_violinConcerto.Play(this.transform);
                }
            }

            if (!isShadow)
            {
                play_violinParameter.SetParameter(1.0f);
            }
            m_vfxParticlePlayViolin.SetBool(m_hashActivate,true);
            m_vfxParticlePlayViolinPart.Play();
            m_MoveVector = Vector2.zero;

            doAction = DoActionViolin;
        }

        /// <summary>
        /// Reached from the static end-of-cinematic event for all players and from OnEndViolin for
        /// the owning player. Always returns to the ground state; if the player is airborne, the
        /// next ground step falls through CheckForFall.
        /// </summary>
        public void EndPlayViolin()
        {
            if(_isInConcerto)
            {
                m_phaseEndParameter.SetParameter(0.0f);
            }
            m_isWaitingEndViolin = false;
            _isInConcerto = false;

            if (!isShadow)
            {
                Play_violin.Stop();
                play_violinParameter.SetParameter(0f);
            }
            m_animator.SetBool(m_hashConcerto, false);
            m_animator.SetBool(m_hashBigConcerto, false);

            m_animator.SetBool(m_hashGreeting, false);

            m_vfxParticlePlayViolin.SetBool(m_hashActivate, false);
            m_vfxParticlePlayViolinPart.Stop();

            SetActionGround();
        }

        /// <summary>
        /// Silences only the solo violin sound; entering the violin state is blocked separately by
        /// m_lockPlayViolin.
        /// </summary>
        public bool LockViolin = false;

        /// <summary>
        /// Applies gravity only when off the ground and never reads horizontal input. Releasing the
        /// button outside a concerto resets the camera zoom, clears the concerto bool and restores
        /// trails once; the state itself lasts until EndPlayViolin.
        /// </summary>
        private void DoActionViolin()
        {
            if (!CheckForGround())
            {
                AirborneVerticalMovement();
            }

            if (!(m_PlayerControlsSetting.ViolinButton) && !(_isInConcerto) && !(m_isWaitingEndViolin))
            {
                m_isWaitingEndViolin = true;
                if (!isShadow) GameManager.Instance.MainCamera.ResetZoomViolin();
                m_animator.SetBool(m_hashConcerto, false);
                m_vfxTrail.enabled = true;
                m_vfxTrailNote.gameObject.SetActive(true);
            }
           
            Move();
        }

        #endregion

        #region Void

        /// <summary>
        /// Used for cinematics and death: the void state neither moves the player nor applies
        /// gravity.
        /// </summary>
        public void SetActionVoid()
        {
            doAction = DoActionVoid;
        }
        #endregion

        #region Climbing
        public void SetClimb(bool on)
        {
            m_animator.SetBool(m_hashIsClimbing, on);
        }

        /// <summary>
        /// Only the interaction timer keeps running, so an Interaction prompt can still appear
        /// while frozen.
        /// </summary>
        void DoActionVoid()
        {
            UpdateInteractionTimer();
        }
        #endregion

        /// <summary>
        /// Faces right for later respawns and starts on the ground.
        /// </summary>
        public void Init()
        {
            SetFacingRespawn(1f);
            SetActionGround();
            OnInit?.Invoke();
        }

        #region Ground

        /// <summary>
        /// Entry to the ground state and the landing handler. Restores dash and trails; if airtime
        /// exceeded m_SquashVelocityThreshold, spawns a small landing effect for up to 0.87 s in
        /// the air or a large one beyond, then restarts the squash. For example with a 0.3
        /// threshold, a 1.2 s fall plays the large effect.
        /// </summary>
        public void SetActionGround()
        {
            OnSetAction?.Invoke(Color.green);
            m_animator.SetBool(m_hashStick, false);
            ResetDash();
            m_vfxTrail.enabled = true;
            m_vfxTrailNote.gameObject.SetActive(true);

            if (m_timeAirborn > m_SquashVelocityThreshold)
            {
                if (m_timeAirborn <= 0.87f)
                {
                    PoolManager.Instance.ReuseAndDisposeAnimatorAnim(E_PoolObjectName.AnimatorPlayer_FX, m_launchLittleLandingFX, transform.position - new Vector3(0f, 0.44f, 0f),Quaternion.identity);
                }
                else
                {
                    PoolManager.Instance.ReuseAndDisposeAnimatorAnim(E_PoolObjectName.AnimatorPlayer_FX, m_launchLandingFX, transform.position - new Vector3(0f, 0.25f, 0f),Quaternion.identity);
                }

                m_timeAirborn = 0;
                if (c_squash != null)
                {
                    m_visualContainer.transform.localScale = Vector3.one;
                    StopCoroutine(c_squash);
                }
                c_squash = StartCoroutine(Squash());
            }

            // OnLand fires only when falling and the animator is not yet grounded, so one landing
            // raises it once.
            if(m_MoveVector.y < 0f && !m_animator.GetBool(m_hashOnGround))
            {
                OnLand.Invoke();
                m_MoveVector.y = 0f;
            }    

            m_characterController2D.m_ExternalForce = Vector2.zero;
            m_animator.SetBool(m_hashOnGround, true);
            doAction = DoActionGround;
            // Re-arms the jump, allowing one jump per ground contact.
            m_hasJump = true;
        }

        /// <summary>
        /// Chooses ground or airborne by the current ground check; the airborne path sets
        /// m_hasLaunched.
        /// </summary>
        public void SetActionNormal()
        {
            m_spriteRenderer.transform.rotation = Quaternion.identity;

            if (CheckForGround())
            {
                SetActionGround();
                return;
            }

            SetActionAirborn(0f, true);

        }

        /// <summary>
        /// Order matters: Jump may switch doAction to airborne, but the rest of this step still
        /// runs with the new vertical speed. Vertical speed is not changed on the ground, so
        /// leaving it is detected only by CheckForFall.
        /// </summary>
        private void DoActionGround()
        {
            UpdateFacing();
            GroundHorizontalMovement();
            Jump();
            UpdateJump();
            CheckForStab();
            CheckForDash();
            if(!isShadow)
                OnGround?.Invoke();
            CheckForFall();
            // The violin starts only while not moving vertically, so never in the step a jump sets
            // upward speed, and not during a stab or while locked; the early return skips Move for
            // this step.
            if (m_MoveVector.y == 0 && (m_PlayerControlsSetting.ViolinButton) && !m_animator.GetBool(m_hashStab) && !m_lockPlayViolin)
            {
                if (!_isInConcerto)
                {
                    SetActionPlayViolin();
                    if(!isShadow)
                    {
                        GameManager.Instance.MainCamera.SetModePlayViolin();
                    }
                }
                else
                {
                    SetActionConcerto();
                }
                return;
            }

            // The ledge ray runs only while standing still. It starts at the centre of the
            // capsule's lower rounded end, shifted forward by width times the coefficient, and
            // goes down half a width plus twice the distance. With width 0.5, coefficient 0.6 and
            // distance 0.1 it starts 0.3 ahead and is 0.45 long; no hit means the player stands at
            // an edge.
            m_animator.SetBool(m_hashLedgeRaycastHit, false);

            if (m_MoveVector.x == 0)
            {
                float length = m_capsule.size.x * 0.5f + m_ledgeRaycastDistance * 2f;
                Vector2 origin = m_rigidbody2D.position + m_capsule.offset + Vector2.down * (m_capsule.size.y * 0.5f - m_capsule.size.x * 0.5f) + Vector2.right * GetFacing() * m_capsule.size.x * m_ledgeRaycastLengthCoef;

                int nbHit = Physics2D.Raycast(origin, Vector2.down, contactFilter, m_HitBuffer, length);
                Debug.DrawRay(origin, Vector2.down * length, Color.red);

                m_animator.SetBool(m_hashLedgeRaycastHit, nbHit > 0);
            }

            Move();
        }
        #endregion

        #region Jump

        [Header("Events")]
        [SerializeField] public VectorEvent OnStab;
        [SerializeField] public UnityEvent OnResetStabAttack;

        [SerializeField] protected UnityEvent OnDash;
        [SerializeField] protected UnityEvent OnDeath;
        [SerializeField] public UnityEvent OnLand;
        [SerializeField] protected UnityEvent OnPrepareBoost;
        [SerializeField] protected UnityEvent OnBoost;
        [SerializeField] protected UnityEvent OnRespawn;
        [SerializeField] protected UnityEvent OnStabEvent;
        [SerializeField] protected UnityEvent OnUnStickEvent;

        /// <summary>
        /// Cleared by Jump and set again only by SetActionGround and SetActionZipline.
        /// </summary>
        protected bool m_hasJump;
        /// <summary>
        /// Lets the switch to apex gravity happen once per jump.
        /// </summary>
        protected bool m_hasApex;
        /// <summary>
        /// Shadow copies skip sounds, camera changes, the OnGround event, FollowUp hookup,
        /// game-reset handling and death.
        /// </summary>
        public bool isShadow = false;

        /// <summary>
        /// Remaining seconds of apex gravity; UpdateJump restores normal gravity once it runs out.
        /// </summary>
        private float m_jumpTimeCounterApex = 0f;

        /// <summary>
        /// Current gravity used by AirborneVerticalMovement, switched between Gravity and
        /// GravityApex by UpdateJump.
        /// </summary>
        public float m_gravity;
        /// <summary>
        /// Starts a jump on the press frame when grounded or when the caller passes false (coyote,
        /// zipline, stick) and the jump is armed. It does not set vertical speed; it loads
        /// m_jumpTimeCounter and switches to airborne, and UpdateJump then holds the rise. Returns
        /// true so callers can tidy up after a successful jump.
        /// </summary>
        protected virtual bool Jump(bool checkGrounded = true, float initialHorizontalSpeed = 0f)
        {

            if (m_PlayerControlsSetting.JumpDownButton)
            {
                if (CheckForGround() || !checkGrounded)
                {
                    if(m_hasJump)
                    {
                        PoolManager.Instance.ReuseAndDisposeParticule(E_PoolObjectName.JumpVFX, transform.position - new Vector3(0f, .5f),Quaternion.identity);
                        PoolManager.Instance.ReuseAndDisposeAnimatorAnim(E_PoolObjectName.AnimatorPlayer_FX, m_launchJumpFX, transform.position, Quaternion.identity);
                        if (c_squash != null)
                        {
                            m_visualContainer.transform.localScale = Vector3.one;
                            StopCoroutine(c_squash);
                        }

                        m_hasJump = false;
                        m_animator.SetTrigger(m_hashJump);
                        m_jumpTimeCounter = m_Settings.JumpDuration;
                        m_hasApex = true;
                        SetActionAirborn(initialHorizontalSpeed, true);
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// While jump is held and vertical speed is at most JumpSpeed, speed is held at JumpSpeed
        /// until the counter runs out, e.g. a 0.25 s duration at a 0.02 s step holds the rise about
        /// 13 steps. When the counter drops below JumpApexStart, gravity switches to the apex value
        /// for JumpApexDuration.
        /// </summary>
        private void UpdateJump()
        {
            if (m_jumpTimeCounterApex > 0f)
            {
                m_jumpTimeCounterApex -= Time.fixedDeltaTime;
            }
            else
            {
                m_gravity = m_Settings.Gravity;
            }

            if (m_PlayerControlsSetting.JumpButton && m_MoveVector.y <= m_Settings.JumpSpeed)
            {

                if (m_jumpTimeCounter > 0f)
                {
                    m_MoveVector.y = m_Settings.JumpSpeed;
                    m_jumpTimeCounter -= Time.fixedDeltaTime;
                }

                if (m_Settings.JumpApexStart >m_jumpTimeCounter && m_hasApex)
                {
                    m_hasApex = false;
                    m_gravity = m_Settings.GravityApex;
                    m_jumpTimeCounterApex = m_Settings.JumpApexDuration;
                }

                return;
            }
            else if (!m_PlayerControlsSetting.JumpButton)
            {
                m_jumpTimeCounterApex = -1;
                m_jumpTimeCounter = -1;
            }
        }

        /// <summary>
        /// Walking off an edge enters the coyote fall state instead of airborne, keeping a late
        /// jump possible.
        /// </summary>
        private void CheckForFall()
        {
            if (!CheckForGround())
            {
                SetActionFall();
            }
        }
        #endregion

        #region Vertical movement

        /// <summary>
        /// Adds gravity but caps the downward speed at gravity times step times 500; with gravity
        /// 30 and a 0.02 s step the cap is 300.
        /// </summary>
        public void GroundVerticalMovement()
        {

            m_MoveVector.y -= m_Settings.Gravity * Time.fixedDeltaTime;

            float clampFramerate = m_Settings.Gravity * Time.fixedDeltaTime * k_GroundedStickingVelocityMultiplier;
            if (m_MoveVector.y < -clampFramerate)
            {
                m_MoveVector.y = -clampFramerate;
            }
        }

        #endregion

        #region Horizontal movement

        /// <summary>
        /// Moves x toward input times max speed at acceleration with input or deceleration without,
        /// never overshooting, e.g. from 0 toward 8 at 40 per second with a 0.02 s step gains 0.8
        /// per step and reaches top speed in 10 steps. Running spawns dust behind the player and
        /// resets both idle timers.
        /// </summary>
        public void GroundHorizontalMovement()
        {
            float targetSpeed = m_PlayerControlsSetting.InputHorizontalGroundAxisAbsolute * m_Settings.GroundMaxSpeed;
            float accel = m_PlayerControlsSetting.InputHorizontalGroundAxisAbsolute != 0 ? m_Settings.GroundAcceleration : m_Settings.GroundDeceleration;

            if (m_MoveVector.x != 0f) // player is running
            {
                if(elapsedTimeAnim >= 0.4f)
                {
                    elapsedTimeAnim = 0;
                    // The dust is placed opposite the facing and its x scale is set to the facing
                    // so it mirrors with the player.
                    PoolManager.Instance.ReuseAndDisposeAnimatorAnim(E_PoolObjectName.AnimatorPlayer_FX, m_launchRunFX, transform.position - new Vector3(GetFacing() * .5f , 0.2f, 0f),Quaternion.identity).transform.localScale = new Vector3(GetFacing(),1f,1f);
                }

                m_elapsedTimeWaitBeforInteraction = 0f;
                m_elapsedTimeIdleSpecial = 0f;

            }
            else
            {
                if (m_elapsedTimeIdleSpecial / m_durationIdleSpecial >= 1f) // no movement, but if the player's bored, try an animation
                {
                    // Random.Range with ints excludes the upper bound, so it returns 0 or 1 and
                    // the trigger fires about half the time; the timer restarts either way.
                    if(Random.Range(0,2) == 1f)
                        m_animator.SetTrigger(m_hashIdleSpecial);

                    m_elapsedTimeIdleSpecial = 0f;
                }
            }
            elapsedTimeAnim += Time.fixedDeltaTime;
            m_elapsedTimeIdleSpecial += Time.fixedDeltaTime; // no movement or not, the player's still bored
            UpdateInteractionTimer();

            m_MoveVector.x = Mathf.MoveTowards(m_MoveVector.x, targetSpeed, accel * Time.fixedDeltaTime);
        }

        public void SetInteraction(bool state)
        {
            m_interaction = state;
        }

        private float m_elapsedTimeWaitBeforInteraction;
        private float m_elapsedTimeIdleSpecial;
        private bool m_interaction;
        /// <summary>
        /// Counts up only until ready, then the Interaction bool follows the flag set by
        /// SetInteraction; running resets the count in GroundHorizontalMovement.
        /// </summary>
        private void UpdateInteractionTimer()
        {
            bool isReady = m_elapsedTimeWaitBeforInteraction / m_durationWaitBeforInteraction >= 1f;
            if (!isReady)
            {
                m_elapsedTimeWaitBeforInteraction += Time.fixedDeltaTime;
            }
            m_animator.SetBool(m_hashInteraction, (isReady && m_interaction));
        }

        #endregion

        #region Ground check
        /// <summary>
        /// Returns the controller's grounded state with two side effects: on the first grounded
        /// call while the animator is not yet grounded, a downward ray from the player finds any
        /// Block below and calls its OnLand; and when airborne it clears onGround. Setting onGround
        /// true is left to callers.
        /// </summary>
        public bool CheckForGround()
        {
            bool isGrounded = m_characterController2D.IsGrounded;

            if (isGrounded && !m_animator.GetBool(m_hashOnGround))
            {
                // The second argument is only a direction, so the ray uses the default unlimited
                // distance.
                RaycastHit2D info = Physics2D.Raycast(transform.position, -Vector2.up * 2f);
                if (info.collider)
                {
                    Block block = info.collider.GetComponent<Block>();
                    if (block)
                    {
                        block.OnLand(this);
                    }
                }
            }

            if (!isGrounded)
                m_animator.SetBool(m_hashOnGround, false);

            return isGrounded;
        }
        #endregion

        #region Air

        /// <summary>
        /// Carries a horizontal speed into the air (from jumps, propel handoff or a plain 0) and
        /// restarts the airtime used for landing effects.
        /// </summary>
        public void SetActionAirborn(float initialHorizontalSpeed = 0f, bool checkLaunched = false)
        {
            OnSetAction?.Invoke(Color.red);
            m_animator.SetBool(m_hashStick, false);
            m_initialHorizontalSpeed = initialHorizontalSpeed;
            m_timeAirborn = 0;

            doAction = DoActionAirborn;
            m_hasLaunched = checkLaunched;
        }

        /// <summary>
        /// Lands only when grounded and moving down, so the step in which a jump leaves the ground
        /// does not land again. After SetActionGround the rest of this step still runs, including
        /// the Move.
        /// </summary>
        private void DoActionAirborn()
        {
            AirborneHorizontalMovement();
            UpdateJump();
            AirborneVerticalMovement();
            CheckForStab();
            CheckForDash();

            if (CheckForGround() && (m_MoveVector.y < 0))
            {
                PoolManager.Instance.ReuseAndDisposeParticule(E_PoolObjectName.JumpVFX, transform.position - new Vector3(0f, .5f), Quaternion.identity);
                SetActionGround();
            }

            // Recomputed every step so propel and landing logic see whether the player was last
            // off the ground.
            m_hasLaunched = !CheckForGround();
            m_timeAirborn += Time.fixedDeltaTime;
            m_animator.SetFloat(m_hashTimeAirborn, m_timeAirborn);
            UpdateFacing();

            Move();
        }

        #endregion

        #region movement

        /// <summary>
        /// The carried speed is dropped when input points the other way from it and the current
        /// speed is already within AirMaxSpeed. Mathf.Sign(0) is 1, so a negative carry is also
        /// dropped with no input. For example carry 12, input -1 and speed 9 with AirMaxSpeed 10
        /// drops the carry and targets -10.
        /// </summary>
        public void AirborneHorizontalMovement()
        {
            if ((Mathf.Sign(m_initialHorizontalSpeed) != Mathf.Sign(m_PlayerControlsSetting.InputHorizontalAirbornAxisAbsolute)) && (Mathf.Abs(m_MoveVector.x) < m_Settings.AirMaxSpeed))
            {
                m_initialHorizontalSpeed = 0;
            }

            float targetSpeed = m_initialHorizontalSpeed + m_PlayerControlsSetting.InputHorizontalAirbornAxisAbsolute * m_Settings.AirMaxSpeed;
            float accel = m_PlayerControlsSetting.InputHorizontalAirbornAxisAbsolute != 0f ? m_Settings.AirborneAcceleration : m_Settings.AirborneDeceleration;
            m_MoveVector.x = Mathf.MoveTowards(m_MoveVector.x, targetSpeed, accel * Time.fixedDeltaTime);
            m_animator.SetFloat(m_hashHorizontalAxis, m_PlayerControlsSetting.InputHorizontalAirbornAxisAbsolute);
            ExternalForceHorizontalMovement();


        }

        /// <summary>
        /// Vertical speed and the external vertical force are zeroed when speed is about zero or
        /// when hitting a ceiling while moving up overall. Gravity is then added and Mathf.Max
        /// keeps speed above TerminalVelocity, which therefore acts as a negative floor.
        /// </summary>
        public void AirborneVerticalMovement()
        {
            if ((Mathf.Approximately(m_MoveVector.y, 0)) || ((m_characterController2D.IsCeilinged) && ((m_MoveVector.y + m_characterController2D.m_ExternalForce.y) > 0.0f)))
            {
                m_characterController2D.m_ExternalForce.y = 0;
                m_MoveVector.y = 0;
            }

            m_MoveVector.y -= m_gravity * Time.fixedDeltaTime;
            m_MoveVector.y = Mathf.Max(m_MoveVector.y, m_Settings.TerminalVelocity);

            ExternalForceVerticalMovement();

        }

        /// <summary>
        /// Decays the external horizontal force toward zero. Pushing the stick fully against it
        /// adds to m_sumInput each step, and the sum is cleared whenever the axis is not fully
        /// tilted; three full steps against it give deceleration base plus three times
        /// ExternalInputDeceleration.
        /// </summary>
        public void ExternalForceHorizontalMovement()
        {
            if (m_characterController2D.m_ExternalForce.x == 0f) return;

            float targetSpeed = 0f;
            if (Mathf.Abs(m_PlayerControlsSetting.MoveHorizontalAxis) != 1f) m_sumInput = 0f;
            if (m_PlayerControlsSetting.MoveHorizontalAxis != 0 && Mathf.Sign(m_characterController2D.m_ExternalForce.x) != Mathf.Sign(m_PlayerControlsSetting.MoveHorizontalAxis)) m_sumInput += Mathf.Abs(m_PlayerControlsSetting.MoveHorizontalAxis);
            float accel = m_Settings.ExternalHorizontalDeceleration + m_sumInput * m_Settings.ExternalInputDeceleration;
            m_characterController2D.m_ExternalForce.x = Mathf.MoveTowards(m_characterController2D.m_ExternalForce.x, targetSpeed, accel * Time.fixedDeltaTime);

        }
        /// <summary>
        /// Decays the external vertical force at a constant rate with no input braking.
        /// </summary>
        public void ExternalForceVerticalMovement()
        {
            if (m_characterController2D.m_ExternalForce.y == 0f) return;

            float targetSpeed = 0f;
            float accel = m_Settings.ExternalVerticalDeceleration;
            m_characterController2D.m_ExternalForce.y = Mathf.MoveTowards(m_characterController2D.m_ExternalForce.y, targetSpeed, accel * Time.fixedDeltaTime);
        }

        #endregion

        #region Stab

        /// <summary>
        /// True only after a step without the stab button held, so holding the button stabs once.
        /// </summary>
        protected bool m_canStab = false;
        /// <summary>
        /// Also read by GetFacing while stuck, by SpawnVfxOnStab and by the propel handoff.
        /// </summary>
        public Vector2 m_stabDir = Vector2.right;

        /// <summary>
        /// Starts from the facing, takes the raw horizontal input when it is non-zero (not
        /// normalized, so 0.4 stays 0.4), and lets vertical input past its dead zone override with
        /// straight up or down. For example input (0.6, 0.8) with an up dead zone of 0.5 gives (0,
        /// 1).
        /// </summary>
        protected virtual void CheckForStab()
        {
            if (m_PlayerControlsSetting.StabButton && m_canStab)
            {
                Vector2 stabInput2DAxis = m_PlayerControlsSetting.StabDirectional2DAxis;
                m_stabDir = new Vector2(GetFacing(), 0f);

                if (stabInput2DAxis.x != 0)
                {
                    m_stabDir = new Vector2(stabInput2DAxis.x,0);
                }

                if ((stabInput2DAxis.y > 0) && (Mathf.Abs(stabInput2DAxis.y) > m_Settings.StabDirUpDeadZone))
                {
                    m_stabDir = new Vector2(0f, m_PlayerControlsSetting.StabDirectional2DAxis.y).normalized;
                }

                if ((stabInput2DAxis.y < 0) && (Mathf.Abs(stabInput2DAxis.y) > m_Settings.StabDirDownDeadZone))
                {
                    m_stabDir = new Vector2(0f, m_PlayerControlsSetting.StabDirectional2DAxis.y).normalized;
                }

                m_animator.SetBool(m_hashStab, true);
                m_animator.SetTrigger(m_hashStabTrigger);
                OnStab.Invoke(m_stabDir);
                OnStabEvent.Invoke();
            }
            m_canStab = !m_PlayerControlsSetting.StabButton;
        }

        /// <summary>
        /// Clearing m_canStab means the button must be released before the next stab.
        /// </summary>
        public virtual void ResetStab()
        {
            m_animator.SetBool(m_hashStab, false);
            m_canStab = false;
            

        }
        #endregion


        #region Action Fall 

        /// <summary>
        /// Coyote-time progress: elapsed seconds and the fraction of CoyoteTime used.
        /// </summary>
        protected float m_elapsedTimeCoyote = 0f;
        protected float m_ratioCoyote = 0f;
        private void SetActionFall()
        {
            m_elapsedTimeCoyote = 0f;
            m_ratioCoyote = 0f;
            doAction = DoActionFall;
        }

        /// <summary>
        /// Runs a full airborne step plus a jump that ignores the ground check, until progress
        /// passes 1, e.g. CoyoteTime 0.1 with a 0.02 s step allows about five steps. The jump still
        /// needs m_hasJump, which is armed when walking off a ledge.
        /// </summary>
        private void DoActionFall()
        {
            m_elapsedTimeCoyote += Time.fixedDeltaTime;
            m_ratioCoyote = m_elapsedTimeCoyote / m_Settings.CoyoteTime;
            DoActionAirborn();
            Jump(false);
            UpdateJump();

            if (CheckForGround())
            {
                SetActionGround();
            }

            if (m_ratioCoyote > 1f)
            {
                SetActionAirborn();
            }
        }
        #endregion

        #region Action Propel

        /// <summary>
        /// Replaces the whole velocity with the given vector and moves under propel rules;
        /// m_hasLaunched starts false so landing cannot end propel before the player has been
        /// airborne.
        /// </summary>
        public void SetActionDrum(Vector2 direction, float deceleration, float inputDeceleration)
        {
            OnSetAction?.Invoke(Color.cyan);
            m_sumInput = 0f;
            m_MoveVector.y = 0f;
            m_MoveVector = direction;
            m_propelDeceleration = deceleration;
            m_propelInputDeceleration = inputDeceleration;
            m_hasLaunched = false;
            doAction = DoActionPropel;
        }

        /// <summary>
        /// Vertical speed is zeroed before the add, so the given y replaces it while x is added to
        /// the current speed. Also ends any jump hold, restarts airtime and restores dash;
        /// m_hasLaunched is true only after a horizontal stab.
        /// </summary>
        public void SetActionPropel(Vector2 velocity, float deceleration, float inputDeceleration)
        {
            OnSetAction?.Invoke(Color.magenta);

            m_animator.transform.right = Vector3.right;
            m_spriteRenderer.flipY = false;

            m_sumInput = 0f;
            m_MoveVector.y = 0f;
            m_jumpTimeCounter = 0;
            m_timeAirborn = 0;

            m_MoveVector += velocity;
            m_propelDeceleration = deceleration;
            m_propelInputDeceleration = inputDeceleration;
            m_hasLaunched = (m_stabDir.x != 0f);
            ResetDash();

            doAction = DoActionPropel;
        }

        /// <summary>
        /// Brakes x toward zero like the external force, with full opposite input adding extra
        /// deceleration. Once speed is within AirMaxSpeed and the player is airborne, hands over to
        /// the airborne state carrying the remaining speed, facing the horizontal stab direction if
        /// there was one.
        /// </summary>
        public void PropelHorizontalMovement()
        {

            float targetSpeed = 0f;
            if (Mathf.Abs(m_PlayerControlsSetting.MoveHorizontalAxis) != 1f) m_sumInput = 0f;
            if (m_PlayerControlsSetting.MoveHorizontalAxis != 0 && Mathf.Sign(m_MoveVector.x) != Mathf.Sign(m_PlayerControlsSetting.MoveHorizontalAxis)) m_sumInput += Mathf.Abs(m_PlayerControlsSetting.MoveHorizontalAxis);
            float accel = m_propelDeceleration + m_sumInput * m_propelInputDeceleration;
            m_MoveVector.x = Mathf.MoveTowards(m_MoveVector.x, targetSpeed, accel * Time.fixedDeltaTime);

            if ((Mathf.Abs(m_MoveVector.x) <= m_Settings.AirMaxSpeed) && (!CheckForGround()))
            {
                if (m_stabDir.x != 0f)
                    UpdateFacing(m_stabDir.x < 0f);
                SetActionAirborn(m_MoveVector.x);
            }

        }
        /// <summary>
        /// Like AirborneVerticalMovement but uses base gravity and has no terminal speed floor.
        /// </summary>
        public void PropelVerticalMovement()
        {
            if ((Mathf.Approximately(m_MoveVector.y, 0)) || ((m_characterController2D.IsCeilinged) && ((m_MoveVector.y + m_characterController2D.m_ExternalForce.y) > 0.0f)))
            {
                m_characterController2D.m_ExternalForce.y = 0;
                m_MoveVector.y = 0;
            }

            m_MoveVector.y -= m_Settings.Gravity * Time.fixedDeltaTime;
            ExternalForceVerticalMovement();
        }

        /// <summary>
        /// Moves before applying gravity, so this step's gravity affects the next step. Landing
        /// ends propel only if the previous step was airborne, so a launch that starts on the
        /// ground survives its first step.
        /// </summary>
        private void DoActionPropel()
        {
            PropelHorizontalMovement();
            CheckForDash();
            CheckForStab();
            Move();
            if (!CheckForGround())
            {
                m_timeAirborn += Time.fixedDeltaTime;
                PropelVerticalMovement();
            }

            if (m_hasLaunched && CheckForGround())
            {
                SetActionGround();
            }
            m_hasLaunched = !CheckForGround();
        }
        #endregion

        #region Stick
        /// <summary>
        /// Re-enters the stick state without a new hit, reusing the existing hit point; used after
        /// a reset that does not boost. m_maxAngle is left as the reset set it.
        /// </summary>
        public void SetActionStick()
        {
            m_sumAngle = 0f;
            m_spriteRenderer.flipX = false;

            OnSetAction?.Invoke(Color.yellow);
            doAction = DoActionStick;
            m_animator.SetBool(m_hashStick, true);
            PoolManager.Instance.ReuseAndDisposeAnimatorAnim(E_PoolObjectName.AnimatorPlayer_FX, m_launchStickFX, m_HitPoint.transform.position, m_HitPoint.transform.right);
            PoolManager.Instance.ReuseAndDisposeParticule(E_PoolObjectName.Fx_DustSoft_PREFAB, m_HitPoint.transform.position, m_HitPoint.transform.right);

        }

        /// <summary>
        /// Raw dash axes; a zero vector means no direction was given.
        /// </summary>
        private Vector2 m_inputDash { get { return new Vector2(m_PlayerControlsSetting.DashHorizontalAxis, m_PlayerControlsSetting.DashVerticalAxis); } }
        /// <summary>
        /// Stops the player, stores the contact as a hit point whose right axis is the surface
        /// normal and parents it to the hit object so it follows that object. Stores the flip to
        /// restore when leaving, and orients the animator from the contact point toward the player.
        /// </summary>
        public void SetActionStick(RaycastHit2D raycastHit2D)
        {
            m_sumAngle = 0f;
            OnSetAction?.Invoke(Color.yellow);

            m_MoveVector = Vector2.zero;

            Vector2 currentDir = (Vector2)transform.position - raycastHit2D.point;
            m_HitPoint.position = raycastHit2D.point;
            m_HitPoint.right = raycastHit2D.normal;
            m_HitPoint.SetParent(raycastHit2D.transform);

            m_flipXOld = m_spriteRenderer.flipX;
            // Flipped only when the normal's y is negative and below its x, e.g. normal (0.7,
            // -0.7) flips while a floor normal (0, 1) or a wall normal (-1, 0) does not.
            m_spriteRenderer.flipX = ((m_HitPoint.right.y < m_HitPoint.right.x) && (m_HitPoint.right.y < 0f));
            m_animator.SetBool(m_hashStick, true);
            m_animator.gameObject.transform.up = currentDir;

            PoolManager.Instance.ReuseAndDisposeAnimatorAnim(E_PoolObjectName.AnimatorPlayer_FX, m_launchStickFX, m_HitPoint.transform.position, m_HitPoint.transform.right);
            PoolManager.Instance.ReuseAndDisposeParticule(E_PoolObjectName.Fx_DustSoft_PREFAB, m_HitPoint.transform.position, m_HitPoint.transform.right);

            m_maxAngle = 0f;
            doAction = DoActionStick;
        }

        public void SpawnVfxOnStab(Transform objectStabbed, Vector3 recoilDir)
        {
            // Only objects with BumpOnStab get a spark pointing back along the stab, plus a bounce
            // effect for downward stabs.
            if (objectStabbed.GetComponent<BumpOnStab>() != null)
            {
                PoolManager.Instance.ReuseAndDisposeParticule(E_PoolObjectName.FX_Spark, m_HitPoint.transform.position, Quaternion.identity).transform.up = (-m_stabDir);
                if (m_stabDir.y <0) PoolManager.Instance.ReuseAndDisposeAnimatorAnim(E_PoolObjectName.AnimatorPlayer_FX, m_launchBounceFX, m_HitPoint.transform.position + new Vector3(0f, 0f, 0f), Quaternion.identity);
            }

            
        }

        /// <summary>
        /// Maps the bend to the 0..1 animator parameter: -max gives 1, 0 gives 0.5 and +max gives
        /// 0, e.g. half of +max gives 0.25.
        /// </summary>
        private void DoActionStick()
        {

            MoveStick();
            CheckForBoost();
            resetStick = false;
            float angle = m_sumAngle / m_Settings.StickedMaxAngle;
            angle = angle * -1;

            angle = (angle + 1) / 2;
            m_animator.SetFloat(m_hashSumAngle, angle);
        }

        /// <summary>
        /// Jumps off the spear without a ground check; on success restores upright orientation,
        /// clears the hit trigger, raises OnUnStick and restores the stored facing.
        /// </summary>
        private void JumpStick()
        {
            if (Jump(false))
            {
                m_animator.transform.right = Vector3.right;
                m_animator.ResetTrigger(m_hashHit);
                OnUnStick?.Invoke(this);
                UpdateFacing(m_flipXOld);
            }
        }
        /// <summary>
        /// Bends the spear by stick input. The input axis depends on the surface: on floors and
        /// ceilings horizontal input scaled by the normal's y, on walls vertical input scaled by
        /// the sign of the normal's x. Speed follows the easing curve of the remaining range,
        /// except that within the largest bend already reached it uses the uneased multiplier. The
        /// body stays put; only the coin collider and animation follow the angle.
        /// </summary>
        private void MoveStick()
        {
            m_sumAngletmp = m_sumAngle;
            Vector2 stickyInput = m_PlayerControlsSetting.Stick2DAxis;
            // Ceil of the absolute bend, so reaching the limit shakes every step while held there.
            if (Mathf.Ceil(Mathf.Abs(m_sumAngle)) >= m_Settings.StickedMaxAngle)
            {
                EffectManager.Instance.ShakeManager.m_springShake.InitShake(m_animator.transform);
                EffectManager.Instance.ShakeManager.m_springShake.SetData(m_Settings.StickShake);

                EffectManager.Instance.ShakeManager.SpringShake();
            }

            float targetSpeed = m_Settings.StickedSpeed * m_Settings.StickEasing.Evaluate(1f - Mathf.Abs(m_sumAngle / m_Settings.StickedMaxAngle));

            if (Mathf.Abs(m_sumAngle) <= m_maxAngle)
            {
                targetSpeed = m_Settings.StickedUneasedSpeedMultiplier * m_Settings.StickedSpeed;
            }
            m_maxAngle = Mathf.Max(m_maxAngle, Mathf.Abs(m_sumAngle));
            Vector2 normal = -m_HitPoint.right;
            m_spriteRenderer.flipX = ((m_HitPoint.right.y < m_HitPoint.right.x) && (m_HitPoint.right.y < 0f));


            if (Mathf.Abs(normal.x) < Mathf.Abs(normal.y))
            {
                m_sumAngle += (stickyInput.x * normal.y) * targetSpeed * m_Settings.InverseStickControl;
                // Pressing reset with the bend non-zero and no input on that axis starts the
                // spring-back reset, which ends in CheckForBoostLaunch.
                if (m_PlayerControlsSetting.ResetHorizontalButton && m_sumAngle != 0 && m_PlayerControlsSetting.Stick2DAxis.x == 0)
                {

                    SetActionReset(CheckForBoostLaunch);
                }
            }
            else
            {
                m_sumAngle -= (stickyInput.y * Mathf.Sign(normal.x)) * targetSpeed * m_Settings.InverseStickControl;
                if (m_PlayerControlsSetting.ResetVerticalButton && m_sumAngle != 0 && m_PlayerControlsSetting.Stick2DAxis.y == 0)
                {
                    SetActionReset(CheckForBoostLaunch);
                }
            }

            m_sumAngle = Mathf.Clamp(m_sumAngle, -m_Settings.StickedMaxAngle, m_Settings.StickedMaxAngle);

            m_bufferBoostElapsedTime += Time.deltaTime;

            // Boost direction buffer: records the bend's sign, keeps its timer at zero while the
            // bend has that sign, and adopts a new sign only after BufferBoostDuration on the
            // other side. Mathf.Sign(0) is 1, so returning to zero from a negative bend also
            // starts that timer.
            if (m_sumAngle != 0f && m_BufferBoostDir == 0f)
            {
                m_BufferBoostDir = Mathf.Sign(m_sumAngle);
            }
            else if (Mathf.Sign(m_sumAngle) == Mathf.Sign(m_BufferBoostDir))
            {
                m_bufferBoostElapsedTime = 0f;
            }
            else if (m_bufferBoostElapsedTime / m_Settings.BufferBoostDuration > 1f)
            {
                m_BufferBoostDir = Mathf.Sign(m_sumAngle);
            }

            // OnPrepareBoost fires when a bend starts from zero or when its size shrinks.
            if (m_sumAngletmp == 0f)
            {
                if (m_sumAngle != m_sumAngletmp)
                {
                    OnPrepareBoost.Invoke();
                }
            }
            else if (Mathf.Abs(m_sumAngle) < Mathf.Abs(m_sumAngletmp))
            {
                OnPrepareBoost.Invoke();
            }

            // Rotates the normal by the bend in degrees with a 2D rotation, e.g. normal (0, 1) at
            // 90 degrees becomes (-1, 0), and places the coin collider that far along the spear.
            float theta = m_sumAngle * Mathf.Deg2Rad;
            Vector2 currentDirOld;
            currentDirOld.x = (Mathf.Cos(theta) * m_HitPoint.right.x) - (Mathf.Sin(theta) * m_HitPoint.right.y);
            currentDirOld.y = (Mathf.Sin(theta) * m_HitPoint.right.x) + (Mathf.Cos(theta) * m_HitPoint.right.y);
            m_coinCollider.transform.position = (Vector2)m_HitPoint.position + (currentDirOld.normalized * m_Settings.PosOnSpearSticked);

            m_animator.gameObject.transform.up = m_HitPoint.right;

            // The player is held at a fixed distance along the normal from the hit point every
            // step.
            Vector2 newPos = (Vector2)m_HitPoint.position + ((Vector2)m_HitPoint.right * m_Settings.PosOnSpearSticked);
            m_characterController2D.Teleport(newPos);
        }

        /// <summary>
        /// On boost press, a bend beyond the dead zone starts the launch animation which ends in
        /// Boost and returns true. A smaller bend releases the spear: clears the buffer, restores
        /// orientation and facing, raises OnUnStick and returns to ground or air.
        /// </summary>
        private bool CheckForBoost()
        {
            if (m_PlayerControlsSetting.BoostButton)
            {
                m_coinCollider.transform.localPosition = new Vector3(0, -0.14f, 0f);

                if (Mathf.Abs(m_sumAngle) > m_Settings.StickedDeadZone)
                {
                    SetActionLaunch(Boost);
                    return true;
                }
                else
                {
                    m_BufferBoostDir = 0f;
                    m_animator.transform.right = Vector3.right;
                    m_animator.ResetTrigger(m_hashHit);
                    OnUnStick?.Invoke(this);
                    UpdateFacing(m_flipXOld);

                    SetActionNormal();
                }
            }

            return false;
        }

        /// <summary>
        /// Called when a reset ends. The timed end zeroes m_sumAngle first, so only a reset cut
        /// short by stick input can still boost here; otherwise the player goes back to the stick
        /// state.
        /// </summary>
        private void CheckForBoostLaunch()
        {
            if (m_PlayerControlsSetting.BoostButton && Mathf.Abs(m_sumAngle) > m_Settings.StickedDeadZone)
            {
                m_sidePropulsion = Mathf.Sign(m_sumAngle);
                m_sumAngle = 0f;
                Boost();
            }
            else
            {
                SetActionStick();
            }
        }

        /// <summary>
        /// Builds the boost vector: the surface tangent (normal rotated -90 degrees) is rotated by
        /// the chosen angle, added to itself and scaled by force and side. Floors use the down
        /// pair, ceilings the up pair and walls the vertical pair, with the wall check winning. On
        /// a floor with angle 30 and side 1 the tangent (1, 0) becomes (1.866, 0.5) times force;
        /// with side -1 it becomes (-1.866, 0.5) times force.
        /// </summary>
        private void Boost()
        {
            OnBoost.Invoke();
            OnUnStick.Invoke(this);
            m_animator.ResetTrigger(m_hashHit);
            m_animator.SetTrigger(m_hashBoost);
            m_animator.SetBool(m_hashStick, false);
            UpdateFacing(true);
            m_characterController2D.m_ExternalForce = Vector2.zero;

            float boostDownForce = m_Settings.HorizontalBoostDownForce;
            float boostAngle = m_Settings.HorizontalBoostAngle;
            Vector2 normal = new Vector2(m_HitPoint.right.y, -m_HitPoint.right.x);

            if (m_HitPoint.right.y < 0f)
            {
                boostDownForce = m_Settings.HorizontalBoostUpForce;
                boostAngle = m_Settings.HorizontalInverseBoostAngle;
            }
            if (Mathf.Abs(m_HitPoint.right.x) > Mathf.Abs(m_HitPoint.right.y))
            {
                boostDownForce = m_Settings.VerticalBoostForce;
                boostAngle = m_Settings.VerticalBoostAngle;
            }

            // A still-fresh buffered direction overrides the side from the bend, so a quick
            // release keeps the earlier swing direction.
            if (m_bufferBoostElapsedTime / m_Settings.BufferBoostDuration < 1f)
            {
                m_sidePropulsion = Mathf.Sign(m_BufferBoostDir);
            }

            boostAngle *= m_sidePropulsion;

            boostAngle *= Mathf.Deg2Rad;
            Vector2 currentDirOld;
            currentDirOld.x = (Mathf.Cos(boostAngle) * normal.x) - (Mathf.Sin(boostAngle) * normal.y);
            currentDirOld.y = (Mathf.Sin(boostAngle) * normal.x) + (Mathf.Cos(boostAngle) * normal.y);
            normal += currentDirOld;
            transform.rotation = Quaternion.identity;

            normal *= boostDownForce * m_sidePropulsion;


            m_vfxTrail.startColor = Color.white;
            m_vfxTrail.endColor = Color.white;
            m_animator.gameObject.transform.up = Vector3.up;
            UpdateFacing(normal.x < 0);

            SetActionPropel(normal, m_Settings.BoostDeceleration, m_Settings.BoostInputDeceleration);
            // Must follow SetActionPropel, which re-arms dash; the setting then decides whether a
            // dash is still available after a boost.
            m_HasDashed = !m_Settings.ResetOnBoost;

            m_BufferBoostDir = 0f;
        }


        /// <summary>
        /// Spawns the launch effect pointing away from the hit point, mirrored by the bend's sign,
        /// and installs a lambda that runs the launch each step and then calls the given callback.
        /// </summary>
        private void SetActionLaunch(System.Action OnAnimEnd = null)
        {
            OnSetAction?.Invoke(Color.cyan);
            m_launchElapsedTime = 0f;
            m_launchRatio = 0f;
            GameObject g = PoolManager.Instance.ReuseAndDisposeAnimatorAnim(E_PoolObjectName.AnimatorPlayer_FX, m_launchBoostFX, this.transform.position, -(m_HitPoint.position - this.transform.position));
            g.GetComponent<SpriteRenderer>().flipX = m_sumAngle < 0;
            doAction = () => { DoActionLaunch(-(Vector2)(m_HitPoint.position - this.transform.position), OnAnimEnd); };
        }
        /// <summary>
        /// Holds the player on the spear and slides the animator parameter from the full-bend value
        /// to 0.5 over LaunchDuration, e.g. at half progress with a positive bend it reads 0.25. At
        /// the end it stores the side, runs the callback while m_sumAngle still holds the bend,
        /// then zeroes it.
        /// </summary>
        private void DoActionLaunch(Vector2 start, System.Action OnAnimEnd = null)
        {
            m_launchElapsedTime += Time.fixedDeltaTime;
            m_launchRatio = m_launchElapsedTime / m_Settings.LaunchDuration;
            Vector2 dirFromHitPoint = (Vector2)transform.position - (Vector2)m_HitPoint.position;
            Vector2 newPos = (Vector2)m_HitPoint.position + (dirFromHitPoint.normalized * m_Settings.PosOnSpearSticked);
            m_characterController2D.Teleport(newPos);

            m_animator.SetFloat(m_hashSumAngle, (0.5f - (1f - m_launchRatio) / 2f * Mathf.Sign(m_sumAngle)));

            if (m_launchRatio >= 1f)
            {
                m_sidePropulsion = Mathf.Sign(m_sumAngle);
                if (OnAnimEnd != null) OnAnimEnd();
                m_sumAngle = 0f;
            }
        }

        /// <summary>
        /// Stores the bend at the start so MoveReset knows which way to spring back.
        /// </summary>
        private void SetActionReset(System.Action OnAnimEnd = null)
        {
            OnSetAction?.Invoke(Color.cyan);
            m_launchElapsedTime = 0f;
            m_launchRatio = 0f;
            m_baseangle = m_sumAngle;
            doAction = () => { DoActionReset(-(Vector2)(m_HitPoint.position - this.transform.position), OnAnimEnd); };
        }
        /// <summary>
        /// Pressing boost during a reset tries CheckForBoost; when that does not launch,
        /// OnUnStickEvent fires.
        /// </summary>
        private void DoActionReset(Vector2 start, System.Action OnAnimEnd = null)
        {
            MoveReset(OnAnimEnd);
            if (m_PlayerControlsSetting.BoostButton && !CheckForBoost()) OnUnStickEvent.Invoke();
        }

        /// <summary>
        /// Plays a damped spring-back on the animator parameter only: angle = -sign(base) * e^-k *
        /// cos(2 pi k * BounceResetMultiplier), with k = progress times SpeedResetMultiplier,
        /// mapped to 0..1. At k = 0 a positive bend gives 0, matching full bend, and it settles
        /// toward 0.5. The reset ends at EndStickReset with everything zeroed, or early when input
        /// arrives on the surface's axis, keeping the bend.
        /// </summary>
        private void MoveReset(System.Action OnAnimEnd)
        {
            Vector2 stickyInput = m_PlayerControlsSetting.Stick2DAxis;
            m_sumAngletmp = m_sumAngle;

            m_launchElapsedTime += Time.fixedDeltaTime;
            m_launchRatio = m_launchElapsedTime / m_Settings.DurationReset;

            Vector2 dirFromHitPoint = (Vector2)transform.position - (Vector2)m_HitPoint.position;
            Vector2 newPos = (Vector2)m_HitPoint.position + (dirFromHitPoint.normalized * m_Settings.PosOnSpearSticked);
            m_characterController2D.Teleport(newPos);

            float angle;
            float exponentialFactor = m_launchRatio * m_Settings.SpeedResetMultiplier;
            angle = -Mathf.Sign(m_baseangle) * Mathf.Exp(-exponentialFactor) * Mathf.Cos(2.0f * (Mathf.PI) * exponentialFactor * m_Settings.BounceResetMultiplier);
            angle = angle / 2;
            angle += 0.5f;
            m_animator.SetFloat(m_hashSumAngle, angle);


            Vector2 normal = -m_HitPoint.right;

            if (m_launchRatio >= m_Settings.EndStickReset)
            {
                m_maxAngle = 0f;
                m_sumAngle = 0f;
                m_BufferBoostDir = 0f;
                // m_sumAngle is already zero here and Mathf.Sign(0) is 1, so this path always
                // stores side 1.
                m_sidePropulsion = Mathf.Sign(m_sumAngle);
                if (OnAnimEnd != null) OnAnimEnd();
                return;
            }

            if (Mathf.Abs(normal.x) < Mathf.Abs(normal.y))
            {
                if (stickyInput.x != 0)
                {
                    m_maxAngle = 0f;
                    m_sidePropulsion = Mathf.Sign(m_sumAngle);
                    if (OnAnimEnd != null) OnAnimEnd();
                    return;
                }
            }
            else
            {
                if (stickyInput.y != 0)
                {
                    m_maxAngle = 0f;
                    m_sidePropulsion = Mathf.Sign(m_sumAngle);
                    if (OnAnimEnd != null) OnAnimEnd();
                }
            }
        }
        #endregion

        #region Dash

        /// <summary>
        /// Re-arms the dash and turns the trail back from blue to white.
        /// </summary>
        public void ResetDash()
        {
            m_HasDashed = false;
            m_vfxTrail.startColor = Color.white;
            m_vfxTrail.endColor = Color.white;
        }

        /// <summary>
        /// Starts a dash on any step the button is held while a dash is available; m_HasDashed
        /// stays set until a reset or ground entry.
        /// </summary>
        public void CheckForDash()
        {
            if (m_PlayerControlsSetting.DashButton && !m_HasDashed)
            {
                SetActionStartDash();
            }
        }

        /// <summary>
        /// Starts the dash wind-up: stops the player, aims along the facing or the dash input,
        /// marks the dash used and tints the trail blue.
        /// </summary>
        private void SetActionStartDash()
        {
            m_dashStartElapsedTime = 0f;
            m_dashStartRatio = 0f;
            OnSetAction?.Invoke(Color.white);
            m_animator.SetTrigger(m_hashDash);
            m_MoveVector = Vector2.zero;
            m_dashDirection = transform.right * GetFacing();
            if (m_inputDash.magnitude != 0f)
                m_dashDirection = m_inputDash.normalized;
            m_HasDashed = true;
            m_vfxTrail.startColor = Color.blue;
            m_vfxTrail.endColor = Color.blue;

            m_dashElapsedTime = 0f;
            m_dashRatio = 0;
            m_characterController2D.m_ExternalForce = Vector2.zero;

            doAction = DoActionStartDash;
        }

        protected float m_dashStartRatio = 0f;

        protected float m_dashStartElapsedTime = 0f;
        /// <summary>
        /// Re-reads the aim each step so the direction can change during the wind-up; Move is not
        /// called, so the player hangs in place for DashStartDuration.
        /// </summary>
        private void DoActionStartDash()
        {
            m_dashDirection = transform.right * GetFacing();


            if (m_inputDash.magnitude != 0f)
                m_dashDirection = m_inputDash.normalized;

            m_dashStartElapsedTime += Time.fixedDeltaTime;
            m_dashStartRatio = m_dashStartElapsedTime / m_Settings.DashStartDuration;


            if (m_dashStartRatio >= 1f)
            {
                SetActionDash();
            }
        }

        /// <summary>
        /// Rounds the aim to one of eight directions, e.g. (0.8, 0.6) becomes (1, 1) and then about
        /// (0.707, 0.707), while (0.3, 0.95) becomes (0, 1). A downward dash on the ground becomes
        /// horizontal along the facing.
        /// </summary>
        private void SetActionDash()
        {
            Transform dashVFX = PoolManager.Instance.ReuseAndDisposeParticule(E_PoolObjectName.DashVFX, transform.position, Quaternion.identity).transform;
            dashVFX.forward = -m_dashDirection;
            m_dashDirection = new Vector2(Mathf.Round(m_dashDirection.x), Mathf.Round(m_dashDirection.y));

            if (CheckForGround() && m_dashDirection.y < 0f)
            {
                m_dashDirection = new Vector2(GetFacing(), 0f);
            }


            m_dashDirection = m_dashDirection.normalized;

            doAction = DoActionDash;
            OnDash.Invoke();
            EffectManager.Instance.OtherEffectsManager.RippleEffectData = m_Settings.RippleEffectData;
            EffectManager.Instance.OtherEffectsManager.RippleEffect(transform);
            if (m_enableSpringZoomOnDash) EffectManager.Instance.ZoomManager.SpringZoom(m_Settings.SpringZoomDash);
        }

        /// <summary>
        /// Speed falls linearly from twice DashPower to DashPower over DashDuration, e.g. with
        /// DashPower 10 it is 20 at the start, 15 halfway and 10 at the end. Vertical dashes
        /// restore the stored flip when they end, then SetActionNormal picks ground or air.
        /// </summary>
        private void DoActionDash()
        {
            m_dashElapsedTime += Time.fixedDeltaTime;
            m_dashRatio = m_dashElapsedTime / m_Settings.DashDuration;
            m_MoveVector = m_dashDirection * (m_Settings.DashPower * 2f - m_Settings.DashPower * m_dashRatio);
            CheckForGround();
            Move();
            m_animator.SetFloat(m_hashDashRatio, m_dashRatio);

            if (m_dashRatio >= 1f) // normal end
            {
                if(m_dashDirection.x == 0f)
                {
                    m_spriteRenderer.flipY = false;
                    m_spriteRenderer.flipX = m_flipXOld;
                }
                m_animator.transform.right = Vector3.right;
                m_animator.ResetTrigger(m_hashDash);
                SetActionNormal();                
            }

            GhostTrail();
        }

        /// <summary>
        /// Every m_timeBetweenGhostTrail seconds spawns a pooled sprite copying the current frame,
        /// position and rotation, living m_durationGhostTrail seconds at the given alpha.
        /// </summary>
        private void GhostTrail(float alpha = 1f)
        {
            if (m_enableGhostTrail)
            {
                this.m_elapsedTimeGhostTrail += Time.fixedDeltaTime;

                if (this.m_elapsedTimeGhostTrail >= this.m_timeBetweenGhostTrail)
                {
                    this.m_elapsedTimeGhostTrail = 0f;
                    SpriteRenderer ghost = PoolManager.Instance.ReuseAndDisposeObject(E_PoolObjectName.FX_GhostTrail_Dash, this.m_spriteRenderer.transform.position, this.m_spriteRenderer.transform.rotation, this.m_durationGhostTrail).GetComponent<SpriteRenderer>();

                    ghost.sprite = this.m_spriteRenderer.sprite;

                    Color color = ghost.color;
                    color.a = alpha;
                    ghost.color = color;
                }
            }
        }
        #endregion

        #region Elevator

        /// <summary>
        /// Locks the player to the death control set and hides trails; DoActionElevator then drives
        /// only vertical motion.
        /// </summary>
        public void SetActionElevator()
        {
            doAction = DoActionElevator;
            m_animator.SetFloat(m_hashHorizontalAxis, 0f);
            m_vfxTrail.Clear();
            m_vfxTrailNote.Clear();
            m_vfxTrail.enabled = false;
            m_vfxTrailNote.gameObject.SetActive(false);
            SetPlayerControls(m_PlayerControlsSettingDeath);

        }

        /// <summary>
        /// UnlockPlayer restores the respawn control set and the ground state, then SetActionNormal
        /// switches to airborne if not grounded.
        /// </summary>
        public void EndElevator()
        {
            m_animator.SetBool(m_hashElevator, false);
            UnlockPlayer();
            SetActionNormal();
        }

        /// <summary>
        /// Calls the controller directly instead of Move, so animator velocities are not refreshed
        /// and the animator is held in the grounded elevator pose.
        /// </summary>
        private void DoActionElevator()
        {
            AirborneVerticalMovement();
            m_MoveVector.x = 0;
            m_characterController2D.Move(m_MoveVector * Time.fixedDeltaTime);

            m_animator.SetBool(m_hashOnGround, true);
            m_animator.SetFloat(m_hashHorizontalAxis, 0f);
            m_animator.SetBool(m_hashStab, false);
            m_animator.SetBool(m_hashElevator, true);
        }

        #endregion

        #region Platform

        public void SetActionPlatformConcerto()
        {
            doAction = DoActionPlatformConcerto;
        }

        /// <summary>
        /// Does no movement at all; only keeps the stab bool cleared.
        /// </summary>
        private void DoActionPlatformConcerto()
        {
            m_animator.SetBool(m_hashStab, false);
        }
        #endregion

        #region ZipLine

        /// <summary>
        /// Re-arms the jump so the player can jump off; the zipline state itself does no movement.
        /// </summary>
        public void SetActionZipline(bool updateAnim = false)
        {
            if(OnZipline != null)
            {
                OnZipline.Invoke();
            }

            if (updateAnim) m_animator.SetBool(m_hashInZipLine, true);
            m_hasJump = true;
            doAction = DoActionZipline;
        }

        public void LeaveZipLine()
        {
            m_animator.SetBool(m_hashInZipLine, false);
        }

        /// <summary>
        /// A jump ignores the ground check and switches to airborne, which ends the zipline state.
        /// </summary>
        private void DoActionZipline()
        {
            Jump(false);
            UpdateJump();
        }
        #endregion

        #region AirThruster
        public void EnterAirThuster()
        {
            m_animator.SetBool(m_hashAirThrusterBlast, true);
        }

        public void LeaveAirThuster()
        {
            m_animator.SetBool(m_hashAirThrusterBlast, false);
        }
        #endregion

        #region Greeting
        /// <summary>
        /// Stops the violin effects and concerto bools before the greeting pose.
        /// </summary>
        public void SetActionGreeting()
        {
            m_vfxParticlePlayViolin.SetBool(m_hashActivate, false);
            m_vfxParticlePlayViolinPart.Stop();


            m_animator.SetBool(m_hashConcerto, false);
            m_animator.SetBool(m_hashBigConcerto, false);
            m_animator.SetBool(m_hashGreeting, true);
        }

        public void SetActionPreGreeting()
        {
            m_animator.SetBool(m_hashBigConcerto, false);
            m_animator.SetTrigger(m_hashPreGreeting);
        }
        #endregion

        #region Variables

        #region Rewired
        public List<PlayerControls> m_PlayerControlsSettings = new List<PlayerControls>();
        #endregion

        #region Move
        /// <summary>
        /// Scales the downward speed cap in GroundVerticalMovement.
        /// </summary>
        protected const float k_GroundedStickingVelocityMultiplier = 500f;
        /// <summary>
        /// Velocity in units per second; Move scales it by the fixed step.
        /// </summary>
        public Vector2 m_MoveVector;
        protected bool m_isDead;
        /// <summary>
        /// Input braking sum shared by external-force and propel deceleration; cleared when propel
        /// starts.
        /// </summary>
        protected float m_sumInput;
        /// <summary>
        /// Horizontal speed carried into the air and added to the air target speed until dropped.
        /// </summary>
        protected float m_initialHorizontalSpeed;
        #endregion

        #region Launch
        protected float m_launchElapsedTime;
        protected float m_launchRatio;
        protected float m_propelDeceleration;
        protected float m_propelInputDeceleration;
        /// <summary>
        /// Side of the boost, +1 or -1, taken from the bend or the buffered direction.
        /// </summary>
        protected float m_sidePropulsion;
        /// <summary>
        /// True when the player was off the ground on the previous check; landing ends propel only
        /// when it is set.
        /// </summary>
        protected bool m_hasLaunched;
        #endregion

        #region Stick
        protected bool m_flipXOld;
        /// <summary>
        /// Bend from the start of the step, compared with the new bend to decide OnPrepareBoost.
        /// </summary>
        public float m_sumAngletmp;
        /// <summary>
        /// Spear bend in degrees, clamped to plus or minus StickedMaxAngle.
        /// </summary>
        public float m_sumAngle;
        /// <summary>
        /// Largest bend size reached since sticking or the last reset; bends within it move at the
        /// uneased speed.
        /// </summary>
        protected float m_maxAngle;
        protected float m_baseangle;
        protected float m_baseangleratio;
        public bool resetStick;
        /// <summary>
        /// Buffered boost sign, zero when empty; cleared on boost, release and reset.
        /// </summary>
        private float m_BufferBoostDir;
        #endregion

        #region Ground
        /// <summary>
        /// Seconds left in which holding jump keeps the rise; negative after release.
        /// </summary>
        public float m_jumpTimeCounter;
        /// <summary>
        /// Seconds spent airborne, used to choose landing effects and squash.
        /// </summary>
        private float m_timeAirborn;
        #endregion

        #region Dash
        /// <summary>
        /// Set when a dash starts; ResetDash clears it and Boost sets it from the ResetOnBoost
        /// setting.
        /// </summary>
        [HideInInspector] public bool m_HasDashed;
        protected float m_dashElapsedTime;
        protected float m_dashRatio;
        protected Vector2 m_dashDirection;
        #endregion

        /// <summary>
        /// Concrete serializable UnityEvent type used by OnStab to carry the stab direction.
        /// </summary>
        [System.Serializable]
        public class VectorEvent : UnityEvent<Vector2> { }
        #endregion
    }
}
