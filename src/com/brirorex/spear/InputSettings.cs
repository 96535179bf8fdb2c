/*
 * Exposes Rewired player 0's inputs as properties, reading axes and buttons through action ids
 * chosen in the inspector. Raw stick and D-pad axes are read separately and then merged, and the
 * D-pad takes precedence whenever it reports a nonzero value. The absolute horizontal properties
 * reduce the input to -1, 0 or 1, and apply dead zones from the PlayerSettings asset to the stick
 * only. Setting CategoryControler changes which controller map category is enabled on the player.
 */
using UnityEngine;
using Rewired;

namespace com.brirorex.spear {
    [CreateAssetMenu(menuName ="Rewired/InputSettings")]
    public class InputSettings : ScriptableObject {
        Player m_player;
        [ActionIdProperty(typeof(RewiredConsts.Category))]
        [SerializeField] int m_categoryControler;
        [ActionIdProperty(typeof(RewiredConsts.Action))]
        [SerializeField] int m_horinzontalAxis;
        [ActionIdProperty(typeof(RewiredConsts.Action))]
        [SerializeField] int m_verticalAxis;
        [ActionIdProperty(typeof(RewiredConsts.Action))]
        [SerializeField] int m_horinzontalTargetAxis;
        [ActionIdProperty(typeof(RewiredConsts.Action))]
        [SerializeField] int m_verticalTargetAxis;
        [ActionIdProperty(typeof(RewiredConsts.Action))]
        [SerializeField] int m_dpadHorinzontalAxis;
        [ActionIdProperty(typeof(RewiredConsts.Action))]
        [SerializeField] int m_dpadVerticalAxis;

        [ActionIdProperty(typeof(RewiredConsts.Action))]
        [SerializeField] int m_dash;
        [ActionIdProperty(typeof(RewiredConsts.Action))]
        [SerializeField] int m_jump;
        [ActionIdProperty(typeof(RewiredConsts.Action))]
        [SerializeField] int m_stab;
        [ActionIdProperty(typeof(RewiredConsts.Action))]
        [SerializeField] int m_interaction;
        [ActionIdProperty(typeof(RewiredConsts.Action))]
        [SerializeField] int m_pauseButton;
        [ActionIdProperty(typeof(RewiredConsts.Action))]
        [SerializeField] int m_backButton;
        public PlayerSettings m_Settings;


        /// <summary>
        /// Fetched lazily from ReInput on first access, so any property can be read before anything
        /// assigns a player. The setter can replace it with another player.
        /// </summary>
        public Player Player {
            get {
                if (m_player == null) m_player = ReInput.players.GetPlayer(0);
                return m_player;
            }
            set { m_player = value; }
        }

        public int Map {
            get {
                return m_categoryControler;
            }
        }

        public virtual float InputJoyHorizontalAxis {
            get {
                return Player.GetAxis(m_horinzontalAxis);

            }

        }

        public virtual float InputJoyVerticalAxis {
            get {
                return Player.GetAxis(m_verticalAxis);


            }

        }

        public virtual float InputTargetHorizontalAxis {
            get {
                return Player.GetAxis(m_horinzontalTargetAxis);

            }

        }

        public virtual float InputTargetVerticalAxis {
            get {
                return Player.GetAxis(m_verticalTargetAxis);


            }

        }

        public virtual float InputDPadHorizontalAxis {
            get {
                return Player.GetAxis(m_dpadHorinzontalAxis);

            }

        }

        public virtual float InputDPadVerticalAxis {
            get {
                return Player.GetAxis(m_dpadVerticalAxis);


            }

        }

        public virtual bool InputDash {
            get {
                return Player.GetButtonDown(m_dash);
            }
        }

        /// <summary>
        /// GetButton stays true while the button is held, whereas the Down variants are true only
        /// on the frame it is pressed. InputJump and InputJumpDown read the same action in these
        /// two ways.
        /// </summary>
        public virtual bool InputJump {
            get {
                return Player.GetButton(m_jump);
            }
        }

        public virtual bool InputPause {
            get {
                return Player.GetButtonDown(m_pauseButton);
            }
        }

        public virtual bool InputBack {
            get {
                return Player.GetButtonDown(m_backButton);
            }
        }

        public virtual bool InputJumpDown {
            get {
                return Player.GetButtonDown(m_jump);
            }
        }

        public virtual Vector2 MoveAxis {
            get {
                return new Vector2(InputHorizontal,
                    InputVertical);
            }
            
        }

        /// <summary>
        /// Returns the same merged vector as MoveAxis.
        /// </summary>
        public virtual Vector2 StickAxis {
            get {
                return new Vector2(InputHorizontal,
                    InputVertical);
            }

        }

        /// <summary>
        /// Normalised, so any nonzero input becomes unit length; for example, (0.3, 0.4) gives
        /// (0.6, 0.8). Unity returns a zero vector for zero input.
        /// </summary>
        public virtual Vector2 MoveAxisCircle {
            get {
                return new Vector2(InputHorizontal,
                    InputVertical).normalized; 
            }

        }

        public virtual Vector2 MoveAxisTargetCircle {
            get
            {
                return new Vector2(InputTargetHorizontalAxis,
                    InputTargetVerticalAxis).normalized;
            }

        }

        public virtual bool JoyReceivingHorizontalAxis {
            get { return InputJoyHorizontalAxis != 0; }

        }

        public virtual bool JoyReceivingVerticalAxis {
            get { return InputJoyVerticalAxis != 0; }

        }

        public virtual bool DPadReceivingHorizontalAxis {
            get { return InputDPadHorizontalAxis != 0; }

        }

        public virtual bool DPadReceivingVerticalAxis {
            get { return InputDPadVerticalAxis != 0; }

        }

        /// <summary>
        /// Is there an active directional input on the horizontal axis?
        /// </summary>
        public virtual bool ReceivingHorizontalAxis {
            get {
                return JoyReceivingHorizontalAxis || DPadReceivingHorizontalAxis;
            }

        }

        /// <summary>
        /// The D-pad wins whenever it is nonzero. Otherwise the stick value is returned, which may
        /// itself be zero.
        /// </summary>
        public virtual float InputHorizontal {
            get {
                return DPadReceivingHorizontalAxis ? InputDPadHorizontalAxis : InputJoyHorizontalAxis;

            }

        }

        public virtual float InputVertical {
            get {
                return DPadReceivingVerticalAxis ? InputDPadVerticalAxis : InputJoyVerticalAxis;

            }

        }

        public virtual bool InputStab {
            get {
                return Player.GetButton(m_stab);
            }
        }


        public virtual float InputVerticalAxisAbsolute {
            get {
                float value = 0;
                // Yields ±1 only while the D-pad is pressed and its magnitude has not dropped
                // since the previous frame. For example, a previous value of 1 and a current value
                // of 0.5 gives 0, so a release in progress does not count.
                if (Mathf.Abs(InputDPadVerticalAxis) - Mathf.Abs(Player.GetAxisPrev(m_dpadVerticalAxis)) >= 0 && DPadReceivingVerticalAxis) {
                    value = InputDPadVerticalAxis < 0 ? -1 : 1;
                }
                return value;
            }

        }

        public virtual int CategoryControler { set {
                m_categoryControler = value;
                // All maps are disabled first so that only the maps of the new category end up
                // active on the player.
                Player.controllers.maps.SetAllMapsEnabled(false);
                Player.controllers.maps.SetMapsEnabled(true, m_categoryControler);
            } }

        public virtual bool InputStabDown { get { return Player.GetButtonDown(m_stab); } }

        public virtual float InputHorizontalGroundAxisAbsolute { 
            get {

                float value = 0;

                // Stick input takes precedence: once the stick is nonzero, the D-pad is never
                // checked, even when the stick is inside the dead zone. With a dead zone of 0.2, a
                // stick of -0.5 gives -1 and a stick of 0.1 gives 0.
                if (JoyReceivingHorizontalAxis) {
                    if (Mathf.Abs(InputJoyHorizontalAxis) > m_Settings.GroundMoveDeadZone) value = InputJoyHorizontalAxis < 0 ? -1 : 1;
                    return value;
                }

                // Applies the same D-pad rule as InputVerticalAxisAbsolute.
                if (Mathf.Abs(InputDPadHorizontalAxis) - Mathf.Abs(Player.GetAxisPrev(m_dpadHorinzontalAxis)) >= 0 && DPadReceivingHorizontalAxis) {
                    value = InputDPadHorizontalAxis < 0 ? -1 : 1;
                }
                return value;
            } }

        /// <summary>
        /// Same as the ground version except that it uses the airborne dead zone.
        /// </summary>
        public virtual float InputHorizontalAirbornAxisAbsolute { get {
                float value = 0;

                if (JoyReceivingHorizontalAxis) {
                    if (Mathf.Abs(InputJoyHorizontalAxis) > m_Settings.AirbornMoveDeadZone) value = InputJoyHorizontalAxis < 0 ? -1 : 1;
                    return value;
                }

                if (Mathf.Abs(InputDPadHorizontalAxis) - Mathf.Abs(Player.GetAxisPrev(m_dpadHorinzontalAxis)) >= 0 && DPadReceivingHorizontalAxis) {
                    value = InputDPadHorizontalAxis < 0 ? -1 : 1;
                }
                return value;
            } }
    }
}
