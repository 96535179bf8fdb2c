/*
 * A create-menu ScriptableObject that stores the player's tuning values: movement, gravity, jump,
 * stab, stick, boost, dash, bounce and drum numbers, plus references to shake, zoom, ripple,
 * vibration and transition data. Each private field is serialized, so it can be edited in the
 * Inspector under the Header groups and is saved in the asset. Each field is read back through a
 * matching read-only property in the ACCESSORS region. Initializers only seed a newly created
 * asset; an existing asset keeps the values stored in it, so changing a default here does not
 * change that asset.
 */
using UnityEngine;

namespace com.brirorex.spear
{
    /// <summary>
    /// Adds a Player/Settings entry to the asset creation menu; several assets can exist, each with
    /// its own values.
    /// </summary>
    [CreateAssetMenu(menuName = "Player/Settings")]
    public class PlayerSettings : ScriptableObject
    {
        /// <summary>
        /// Has no initializer, so a new asset starts with this false until it is ticked in the
        /// Inspector.
        /// </summary>
        [SerializeField] bool _spriteOriginallyFacesLeft;

        [Header("Ground")]
        [SerializeField] float _groundMaxSpeed = 10;
        [SerializeField] float _groundAcceleration = 100;
        [SerializeField] float _groundDeceleration = 100;
        /// <summary>
        /// Ground and airborne movement use separate dead-zone fields, 0.5 here against 0.34 for
        /// _airbornMoveDeadZone, so each can be tuned on its own.
        /// </summary>
        [SerializeField] float _groundMoveDeadZone = 0.5f;

        
        [Header("Air")]
        [SerializeField] float _airMaxSpeed = 10;
        [SerializeField] float _airborneAcceleration = 100;
        [SerializeField] float _airborneDeceleration = 100;

        /// <summary>
        /// Has no Header of its own, so the Inspector lists it under Air together with
        /// _terminalVelocity, _coyoteTime and _airbornMoveDeadZone; _gravityApex under Jump is a
        /// second gravity value, also 50 by default.
        /// </summary>
        [SerializeField] float _gravity = 50;


        /// <summary>
        /// This is the only default given as a negative number, while _gravity is stored as a
        /// positive 50.
        /// </summary>
        [SerializeField] float _terminalVelocity = -20;


        [SerializeField] float _coyoteTime = 0.1f;
        [SerializeField] float _airbornMoveDeadZone = 0.34f;
        
        
        
        [Header("External Force")]
        [SerializeField] float _externalHorizontalDeceleration = 0.5f;
        
        [SerializeField] float _externalVerticalDeceleration = 0.5f;

        [SerializeField] float _externalInputDeceleration = 30f;

        
        [Header("Spear")]
        [Tooltip("Reset the dash on bounce")]
        [SerializeField] bool _resetOnBounce;
        
        [Tooltip("Reset the dash on boost")]
        [SerializeField] bool _resetOnBoost;
        
        [Tooltip("The distance between the player and the tip")]
        [SerializeField] float _spearLength;


        [Header("Jump")]
        [SerializeField] float _jumpApexStart = 0.5f;
        [SerializeField] float _jumpApexDuration = 1;
        [SerializeField] float _gravityApex = 50;
        /// <summary>
        /// This and _resetPosOnRelease are the two flags that default to true.
        /// </summary>
        [SerializeField] bool _checkGround = true;

        [SerializeField] float _jumpSpeed = 20;
        [SerializeField] float _jumpDuration = 1;

        /// <summary>
        /// Declared before the Stab header, so the Inspector shows it in the Jump group.
        /// </summary>
        [SerializeField] float _stabOffset = 0.6f;


        [Header("Stab")]
        [SerializeField] float _stabDashPower;
        [SerializeField] float _stabSpeed;
        [SerializeField] float _stabLength;
        [SerializeField] float _stabWidth;

        [SerializeField] float _horizontalYOffset;
        
        [Tooltip("The duration the spear stay at maximal length after an attack")]
        [SerializeField] float _stabBufferDuration = 0.5f;

        [Tooltip("The minimum angle the player have to achieve to get a vertical stab")]
        [SerializeField] float _stabDirUpDeadZone = 15f;
        
        [Tooltip("The minimum angle the player have to achieve to get a vertical stab")]
        [SerializeField] float _stabDirDownDeadZone = 15f;
        
        /// <summary>
        /// Has the same 0.5 default as _stabBufferDuration, but it is a separate value with no
        /// tooltip.
        /// </summary>
        [SerializeField] float _bufferBoostDuration = 0.5f;



        [Header("Stick")]
        [Tooltip("The turn speed of the player when he is Sticked")]
        [SerializeField] float _stickedSpeed = 10;
        
        [Tooltip("Inverse the joystick control of the player when he is Sticked (1 for normal and -1 for inversed)")]
        [SerializeField] float _inverseStickControl = 1;
        
        [Tooltip("The turn speed of the player when he is Sticked and has already a base angle")]
        [SerializeField] float _stickedUneasedSpeedMultiplier = 10;

        [Tooltip("The max angle the player can turn around the hit point of the spear when Sticked")]
        [SerializeField] float _stickedMaxAngle = 30;

        [Tooltip("The minimum angle the player have to achieve to get propulsed")]
        [SerializeField] float _stickedDeadZone = 0.5f;
        
        [Tooltip("The distance between the player and the tip when Sticked")]
        [SerializeField] float _posOnSpearSticked = 1;
        
        [Tooltip("Reset the player to the straigth position of the spear")]
        [SerializeField] bool _resetPosOnRelease = true;

        /// <summary>
        /// The reset fields from here to _endStickReset have no tooltips; their defaults are 10, 4,
        /// 4 and 1.
        /// </summary>
        [SerializeField] float _durationReset = 10;

        [SerializeField] float _speedResetMultiplier = 4;

        [SerializeField] float _bounceResetMultiplier = 4;
        
        [SerializeField] float _endStickReset = 1;

        /// <summary>
        /// A serialized AnimationCurve, so it is edited as a curve in the Inspector and read
        /// through StickEasing.
        /// </summary>
        [SerializeField] AnimationCurve _stickEasing;

        /// <summary>
        /// A third shake data reference, besides the two under Shake Effect, listed here in the
        /// Stick group.
        /// </summary>
        [SerializeField] SpringShakeData _stickShake;
        
        [Header("Launch")]
        [Tooltip("The time for the player to go from his rotated Sticked position to the lance original form position")]
        [SerializeField] float _launchDuration = 0.3f;

        [Header("Boost")]
        [Tooltip("The angle of the horizontal boost")]
        [SerializeField] float _horizontalInverseBoostAngle = 40;

        [Tooltip("The angle of the horizontal boost")]
        [SerializeField] float _horizontalBoostAngle = 40;
        [Tooltip("The angle of the vertical boost")]
        [SerializeField] float _verticalBoostAngle = 40;
        [Tooltip("The force of the horizontal boost")]
        [SerializeField] float _horizontalBoostDownForce = 40;
        [Tooltip("The force of the horizontal boost")]
        [SerializeField] float _horizontalBoostUpForce = 40;
        [Tooltip("The force of the vertical boost")]
        [SerializeField] float _verticalBoostForce = 40;

        [Tooltip("The \"speed\" at which the boost velocity decrease over time")]
        [SerializeField] float _boostDeceleration = 100;
        [Tooltip("The \"speed\" at which the boost velocity decrease over time if an input is held in the opposite direction")]
        [SerializeField] float _boostInputDeceleration = 100;

        [Header("Dash")]
        [Tooltip("Power of the dash")]
        [SerializeField] float _dashPower = 20;
        [Tooltip("Time after a dash where the player can't do anything")]
        [SerializeField] float _dashDuration = 0.3f;

        [SerializeField] float _dashStartDuration = 0.3f;

        [Header("Dash Juice")]
        
        [SerializeField] SpringZoomData _springZoomDash ;

        [SerializeField] RippleEffectData _rippleEffectData;

        [Header("Shake Effect")]
        [SerializeField] SpringShakeData _springShakeData_HorizontalStick;
        [SerializeField] SpringShakeData _springShakeData_VerticalStick;
        
        [Header("Bounce")]
        [SerializeField] float _bouncePower = 15;        
        [SerializeField] float _bounceDeceleration = 50;
        [SerializeField] float _bounceInputDeceleration = 50;

        [Header("Drum")]
        [SerializeField] float _drumDeceleration = 50;
        [SerializeField] float _drumInputDeceleration = 50;

        [Header("Vibration")]
        [SerializeField] VibrationData _vibrationDataDeath;

        [Header("Zoom In Concerto")] 
        [SerializeField] ZoomInOutData _zoomInConcerto;
        
        [Header("FadeEffect")] 
        
        [SerializeField] TransitionFxData _transitionFxData_Death;
        #region ACCESSORS

        /// <summary>
        /// Every serialized field has one read-only property here, listed in a different order from
        /// the fields, so other code can read the settings but not assign them.
        /// </summary>
        public bool SpriteOriginallyFacesLeft => _spriteOriginallyFacesLeft;
        public float BouncePower => _bouncePower;
        public float BounceDeceleration => _bounceDeceleration;
        public float BounceInputDeceleration => _bounceInputDeceleration;
        public bool ResetOnBounce => _resetOnBounce;
        public bool ResetOnBoost => _resetOnBoost;
        public float SpearLength => _spearLength;
        public float StickedSpeed => _stickedSpeed;
        public float StickedMaxAngle => _stickedMaxAngle;
        public float StickedDeadZone => _stickedDeadZone;
        public float PosOnSpearSticked => _posOnSpearSticked;
        public bool ResetPosOnRelease => _resetPosOnRelease;
        public float LaunchDuration => _launchDuration;
        public float DashPower => _dashPower;
        public float DashDuration => _dashDuration;
        public float HorizontalBoostDownForce => _horizontalBoostDownForce;
        public float HorizontalBoostUpForce => _horizontalBoostUpForce;
        public float VerticalBoostForce => _verticalBoostForce;
        public float HorizontalBoostAngle => _horizontalBoostAngle;
        public float VerticalBoostAngle => _verticalBoostAngle;
        public float GroundMaxSpeed => _groundMaxSpeed;
        public float GroundAcceleration => _groundAcceleration;
        public float GroundDeceleration => _groundDeceleration;
        public float AirborneAcceleration => _airborneAcceleration;
        public float AirborneDeceleration => _airborneDeceleration;
        public float Gravity => _gravity;
        public float JumpSpeed => _jumpSpeed;
        public float StabDashPower => _stabDashPower;
        public float StabSpeed => _stabSpeed;
        public float StabLength => _stabLength;
        public float StabWidth => _stabWidth;
        public float TerminalVelocity => _terminalVelocity;
        public float BoostDeceleration => _boostDeceleration;
        public float BoostInputDeceleration => _boostInputDeceleration;
        public float AirMaxSpeed => _airMaxSpeed;
        public float JumpDuration => _jumpDuration;
        public float StabBufferDuration => _stabBufferDuration;
        public float GroundMoveDeadZone => _groundMoveDeadZone;
        /// <summary>
        /// The property keeps the field's spelling, AirbornMoveDeadZone.
        /// </summary>
        public float AirbornMoveDeadZone => _airbornMoveDeadZone;
        
        public float HorizontalInverseBoostAngle => _horizontalInverseBoostAngle;
        public float CoyoteTime => _coyoteTime;
        public float ExternalHorizontalDeceleration => _externalHorizontalDeceleration;
        public float ExternalInputDeceleration => _externalInputDeceleration;
        public float ExternalVerticalDeceleration => _externalVerticalDeceleration;
        public float DashStartDuration => _dashStartDuration;
        public float StabDirUpDeadZone => _stabDirUpDeadZone;
        public float StabDirDownDeadZone => _stabDirDownDeadZone;
        public float DrumDeceleration => _drumDeceleration;
        public float DrumInputDeceleration => _drumInputDeceleration;
        public SpringZoomData SpringZoomDash => _springZoomDash;
        public float DurationReset => _durationReset;
        public AnimationCurve StickEasing => _stickEasing;
        public float SpeedResetMultiplier => _speedResetMultiplier;
        public float BounceResetMultiplier => _bounceResetMultiplier;
        public float EndStickReset => _endStickReset;

        public SpringShakeData StickShake => _stickShake;

        public RippleEffectData RippleEffectData => _rippleEffectData;

        public float StickedUneasedSpeedMultiplier => _stickedUneasedSpeedMultiplier;

        public bool CheckGround => _checkGround;

        public SpringShakeData SpringShakeData_HorizontalStick => _springShakeData_HorizontalStick;

        public SpringShakeData SpringShakeData_VerticalStick => _springShakeData_VerticalStick;

        public VibrationData VibrationDataDeath => _vibrationDataDeath;

        public ZoomInOutData ZoomInConcerto => _zoomInConcerto;

        public TransitionFxData TransitionFxData_Death => _transitionFxData_Death;

        public float InverseStickControl => _inverseStickControl;

        public float BufferBoostDuration => _bufferBoostDuration;

        public float GravityApex => _gravityApex;

        public float JumpApexDuration => _jumpApexDuration;

        public float JumpApexStart => _jumpApexStart;

        public float StabOffset => _stabOffset;

        public float HorizontalYOffset => _horizontalYOffset;

        #endregion
    }
}
