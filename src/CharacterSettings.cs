/*
 * Shared tuning asset for the player character, grouped in the Inspector into ground detection,
 * dash, tip, stab, surface recoil, movement, air, sticked, boost and spear values. Each value is a
 * public serialized field with a matching read-only property, so one asset can feed several
 * components and an Inspector edit reaches all of them. The public fields can still be written
 * directly at run time; the properties only read. No value is validated or clamped here, so signs
 * and ranges depend on what is entered in the asset.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Character/Settings")]
public class CharacterSettings : ScriptableObject
{
    [Tooltip ("Offset of the player's ground detector")]
    public Vector2 _bottomOffset;
    [Tooltip ("Radius of the player's ground detector")]
    public float _groundCollisionRadius;
    [Tooltip ("Layer of the object considered as ground")]
    public LayerMask _groundLayer;

    [Header("Dash")]
    [Tooltip ("Reset the dash on bounce")]
    public bool _resetOnBounce = false;
    [Tooltip ("Reset the dash on boost")]
    public bool _resetOnBoost;
    [Tooltip ("The minimum angle the player have to achieve to get propulsed")]
    public float _stickedDeadZone;
    [Tooltip ("The angle of the boost horizontal")]
    public float _boostAngleHorizontal = 0f;
    [Tooltip ("The angle of the boost vertical")]
    public float _boostAngleVertical = 0f;

    [Header("Tip")]
    [Tooltip("Not used for now")]
    public float _tipCollisionRadius;
    [Tooltip ("The distance between the player and the tip")]
    public float _tipLength;
    [Tooltip ("The distance between the player and the tip when Sticked")]
    public float _posOnSpearSticked = 0.0f;
    [Tooltip ("The layer the spear will hit")]
    public LayerMask _tipLayer;

    [Header("Stab")]
    [Tooltip ("Freeze the player in the air when stabbing")]
    public bool _stabFreeze = false;
    [Tooltip ("The layer on which the spear is")]
    public LayerMask _spearLayer;
    [Tooltip ("The speed of one Stab")]
    public float _stabSpeed;
    [Tooltip ("The time between two Stab")]
    public float _stabRecoverDuration;
    [Tooltip ("How far the stab will go")]
    public float _stabLength;

    [Header("Surface")]
    [Tooltip ("Force applied in X to the player when he hit a hard surface")]
    public float _recoilOnHardX;
    [Tooltip ("Force applied in Y to the player when he hit a hard surface")]
    public float _recoilOnHardY;

    [Header("Ground")]
    [Header("Control")]
    [Tooltip ("Speed of the player on the ground")]
    public float _speed = 10f;

    [Header("Air")]
    [Tooltip ("Basic gravity scale")]
    public float _gravityScale = 3f;
    /// <summary>
    /// The jump, fall and throw values from here to _throwLanceImpulse carry no tooltip; their
    /// defaults are a force of 12, a duration of 0.1, a terminal velocity of -20, fall multipliers
    /// of 3 and 0.7, a low-jump multiplier of 8 and a throw impulse of 2.
    /// </summary>
    public float _jumpForce = 12f;
    public float _jumpDuration = .1f;
    /// <summary>
    /// Stored as a signed value, -20 by default, not as a magnitude.
    /// </summary>
    public float _terminalVelocity = -20f;
    [Tooltip ("The jump force decayer multiplier")]
    public float _fallMultiplier = 3f;
    public float _fallMultiplierLaunch = 0.7f;
    public float _lowJumpMultiplier = 8f;
    public float _throwLanceImpulse = 2f;

    [Tooltip ("Power of the dash")]
    public float _dashPower = 20f;
    [Tooltip ("Time after a dash where the player can't do anything")]
    public float _dashDuration = 0.3f;

    [Header("Sticked")]
    [Tooltip ("The turn speed of the player when he is Sticked")]
    public float _stickedSpeed = 10f;
    [Tooltip ("The max angle the player can turn around the hit point of the spear when Sticked")]
    public float _stickedMaxAngle = 30;

    [Header("Boost")]
    [Tooltip ("The time for the player to go from his rotated Sticked position to the lance original form position")]
    public bool _analogicalBoost = true;
    [Tooltip ("Inverse the angle of the boost between Horizontal/Vertical")]
    public bool _inverseBoostRotation = true;
    [Tooltip ("Reset the player to the straigth position of the spear")]
    public bool _resetPosOnRelease = true;
    [Tooltip ("Enable the dash on the down Stab")]
    public bool _downDashStab = true;
    [Tooltip ("The time for the player to go from his rotated Sticked position to the lance original form position")]
    public float _boostDuration = 0.3f;
    [Tooltip ("The force of the boostX")]
    public float _boostForceX = 25f;
    [Tooltip ("The force of the boostY")]
    public float _boostForceY = 25f;
    [Tooltip ("Not used for now")]
    public float _externalForceCoef = 1;
    [Header ("Spear")]
    [Tooltip ("The spear idle position relative to the player orientation")]
    public Vector2 _defaultSpearOrientation = new Vector2(1, 0);
    [Tooltip ("The force applied when Stabbing")]
    public float _stabDashPower = 15;
    [Tooltip ("Force applied on object hitted by the spear")]
    public float _forceApplyedOnHit = 10;

    /// <summary>
    /// Read-only accessors follow, one for each field above; each is named after its field without
    /// the underscore, except StabRecoverTime, which reads _stabRecoverDuration.
    /// </summary>
    public float Speed
    {
        get { return _speed; }
    }
    public float JumpForce
    {
        get { return _jumpForce; }
    }
    public float JumpDuration
    {
        get { return _jumpDuration; }
    }
    public float DashPower
    {
        get { return _dashPower; }
    }
    public float StabDashPower
    {
        get { return _stabDashPower; }
    }
    public float DashDuration
    {
        get { return _dashDuration; }
    }
    public float FallMultiplier
    {
        get { return _fallMultiplier; }
    }
    public float FallMultiplierLaunch
    {
        get { return _fallMultiplierLaunch; }
    }
    public float LowJumpMultiplier
    {
        get { return _lowJumpMultiplier; }
    }
    public float ExternalForceCoef
    {
        get { return _externalForceCoef; }
    }
    /// <summary>
    /// Vector2 and LayerMask are structs, so BottomOffset, DefaultSpearOrientation and the mask
    /// properties hand out copies, and changing a copy leaves the asset as it was.
    /// </summary>
    public Vector2 BottomOffset
    {
        get { return _bottomOffset; }
    }
    public float BoostAngleHorizontal
    {
        get { return _boostAngleHorizontal; }
    }    
    public float BoostAngleVertical
    {
        get { return _boostAngleVertical; }
    }
    public float GroundCollisionRadius
    {
        get { return _groundCollisionRadius; }
    }
    public float TipCollisionRadius
    {
        get { return _tipCollisionRadius; }
    }
    public float TipLength
    {
        get { return _tipLength; }
    }
    public float PosOnSpearSticked
    {
        get { return _posOnSpearSticked; }
    }
    public LayerMask GroundLayer
    {
        get { return _groundLayer; }
    }
    public LayerMask SpearLayer
    {
        get { return _spearLayer; }
    }
    public LayerMask TipLayer
    {
        get { return _tipLayer; }
    }
    public bool AnalogicalBoost
    {
        get { return _analogicalBoost; }
    }
    public bool InverseBoostRotation
    {
        get { return _inverseBoostRotation; }
    }
    public bool ResetPosOnRelease
    {
        get { return _resetPosOnRelease; }
    }
    public bool DownDashStab
    {
        get { return _downDashStab; }
    }

    public float StabSpeed
    {
        get { return _stabSpeed; }
    }
    public float StabRecoverTime
    {
        get { return _stabRecoverDuration; }
    }
    public float StabLength
    {
        get { return _stabLength; }
    }
    public float RecoilOnHardX
    {
        get { return _recoilOnHardX; }
    }
    public float RecoilOnHardY
    {
        get { return _recoilOnHardY; }
    }
    public float ForceApplyedOnHit
    {
        get { return _forceApplyedOnHit; }
    }
    public float GravityScale
    {
        get { return _gravityScale; }
    }
    public float StickedSpeed
    {
        get { return _stickedSpeed; }
    }    
    public float StickedMaxAngle
    {
        get { return _stickedMaxAngle; }
    }
    public float TerminalVelocity
    {
        get { return _terminalVelocity; }
    }
    public float BoostDuration
    {
        get { return _boostDuration; }
    }
    public float BoostForceX
    {
        get { return _boostForceX; }
    }
    public float BoostForceY
    {
        get { return _boostForceY; }
    }
    public float ThrowLanceImpulse
    {
        get { return _throwLanceImpulse; }
    }
    public Vector2 DefaultSpearOrientation
    {
        get { return _defaultSpearOrientation; }
    }
    public float StickedDeadZone
    {
        get { return _stickedDeadZone; }
    }
    public bool StabFreeze
    {
        get { return _stabFreeze; }
    }
    public bool ResetOnBoost
    {
        get { return _resetOnBoost; }
    }
    public bool ResetOnBounce
    {
        get { return _resetOnBounce; }
    }
}
