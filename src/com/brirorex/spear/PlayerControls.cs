/*
 * Asset that exposes a player's controls as properties. Each property reads from its own assigned
 * ButtonObject, AxisObject or Axis2DAsset, so bindings can be changed by swapping assets in the
 * inspector. The two absolute horizontal properties reduce movement input to -1, 0 or 1. They
 * check the analog axis first and fall back to a separate D-pad axis only when the analog value is
 * zero, using dead zones from the PlayerSettings asset.
 */
using UnityEngine;
using Rewired;

namespace com.brirorex.spear {
    [CreateAssetMenu(menuName = "Rewired/PlayerControls")]
    public class PlayerControls : ScriptableObject {
        [SerializeField] public Vector3 m_StartPosition;
        [SerializeField] private PlayerSettings m_PlayerSettings;

        [Header("Stick")]
        [SerializeField] private Axis2DAsset _stick2DAxis;
        [SerializeField] private ButtonObject _resetHorizontalButton;
        [SerializeField] private ButtonObject _resetVerticalButton;

        [SerializeField] private ButtonObject _boostButton;

        [Header("Stab")]
        [SerializeField] private ButtonObject _stabButton;
        [SerializeField] private Axis2DAsset _stabDirectional2DAxis;

        [Header("Jump")]
        [SerializeField] private ButtonObject _jumpDownButton;
        [SerializeField] private ButtonObject _jumpButton;
        
        [Header("Move")]
        [SerializeField] private AxisObject _moveHorizontalAxis;
        /// <summary>
        /// Read only by the absolute horizontal properties, which compare its current and previous
        /// values.
        /// </summary>
        [SerializeField] private AxisObject _moveHorizontalAxisDPad;
        [SerializeField] private AxisObject _moveVerticalAxis;

        [Header("Dash")]
        [SerializeField] private ButtonObject _dashButton;
        [SerializeField] private AxisObject _dashHorizontalAxis;
        [SerializeField] private AxisObject _dashVerticalAxis;

        [Header("Violin")]
        [SerializeField] private ButtonObject _violinButton;

        public virtual bool BoostButton {
            get { return _boostButton.Value; }
        }

        public virtual Vector2 Stick2DAxis {
            get { return _stick2DAxis.Value; }
        }

        public virtual bool ResetHorizontalButton {
            get { return _resetHorizontalButton.Value; }
        }

        public virtual bool ResetVerticalButton {
            get { return _resetVerticalButton.Value; }
        }

        public virtual bool StabButton {
            get { return _stabButton.Value; }
        }

        public virtual Vector2 StabDirectional2DAxis {
            get { return _stabDirectional2DAxis.Value; }
        }

        public virtual bool JumpDownButton {
            get { return _jumpDownButton.Value; }
        }

        public virtual bool JumpButton {
            get { return _jumpButton.Value; }
        }

        public virtual float MoveHorizontalAxis {
            get { return _moveHorizontalAxis.Value; }
        }

        public virtual float MoveVerticalAxis {
            get { return _moveVerticalAxis.Value; }
        }

        public virtual bool DashButton {
            get { return _dashButton.Value; }
        }

        public virtual float DashHorizontalAxis {
            get { return _dashHorizontalAxis.Value; }
        }

        public virtual float DashVerticalAxis {
            get { return _dashVerticalAxis.Value; }
        }

        public virtual bool ViolinButton {
            get { return _violinButton.Value; }
        }

        /// <summary>
        /// Reports which of the stab axis's controls was active, as given by the Axis2DAsset
        /// assigned for directional stabbing.
        /// </summary>
        public int IndexStabControl {
            get { return _stabDirectional2DAxis.IndexControl; }
        }

        public virtual float InputHorizontalGroundAxisAbsolute { get {
                float value = 0;

                // Any nonzero analog value ends the check here, so a small tilt inside the dead
                // zone returns 0 instead of falling back to the D-pad. With a ground dead zone of
                // 0.2, an axis value of 0.7 gives 1 and -0.15 gives 0.
                if (MoveHorizontalAxis != 0) {
                    if (Mathf.Abs(MoveHorizontalAxis) > m_PlayerSettings.GroundMoveDeadZone) value = MoveHorizontalAxis < 0 ? -1 : 1;
                    return value;
                }

                // The D-pad counts only while it is nonzero and not weaker than in the previous
                // frame. A previous value of 1 and a current value of 0.4 gives 0; a previous
                // value of 0 and a current value of -1 gives -1.
                if (Mathf.Abs(_moveHorizontalAxisDPad.Value) - Mathf.Abs(_moveHorizontalAxisDPad.PrevValue) >= 0 && _moveHorizontalAxisDPad.Value != 0) {
                    value = _moveHorizontalAxisDPad.Value < 0 ? -1 : 1;
                }
                return value;
            }
        }

        /// <summary>
        /// Applies the same rules as the ground version, with the airborne dead zone instead.
        /// </summary>
        public virtual float InputHorizontalAirbornAxisAbsolute { get {
                float value = 0;

                if (MoveHorizontalAxis != 0) {
                    if (Mathf.Abs(MoveHorizontalAxis) > m_PlayerSettings.AirbornMoveDeadZone) value = MoveHorizontalAxis < 0 ? -1 : 1;
                    return value;
                }

                if (Mathf.Abs(_moveHorizontalAxisDPad.Value) - Mathf.Abs(_moveHorizontalAxisDPad.PrevValue) >= 0 && _moveHorizontalAxisDPad.Value != 0) {
                    value = _moveHorizontalAxisDPad.Value < 0 ? -1 : 1;
                }
                return value;
            } }
    }

}
