/*
 * Thin wrapper over Unity's legacy Input manager: the axis properties read the Horizontal and
 * Vertical axes and the button properties read Jump and Fire1, querying Input again on every
 * access.
 */
using UnityEngine;

public class Controller : MonoBehaviour
{
    #region Axis

    private const string S_HORIZONTAL = "Horizontal";
    private const string S_VERTICAL = "Vertical";

    public float HorizontalAxis
    {
        get { return Input.GetAxis(S_HORIZONTAL); }
    }
    public float VerticalAxis
    {
        get { return Input.GetAxis(S_VERTICAL); }
    }
    /// <summary>
    /// GetAxisRaw skips the Input manager's smoothing, so a key gives -1, 0 or 1 directly.
    /// </summary>
    public float RawHorizontalAxis
    {
        get { return Input.GetAxisRaw(S_HORIZONTAL); }
    }
    public float RawVerticalAxis
    {
        get { return Input.GetAxisRaw(S_VERTICAL); }
    }
    private Vector2 _axis;
    /// <summary>
    /// Axis and RawAxis both fill the one _axis field; Vector2 is a struct, so each caller gets its
    /// own copy.
    /// </summary>
    public Vector2 Axis
    {
        get
        {
            _axis.x = Input.GetAxis(S_HORIZONTAL);
            _axis.y = Input.GetAxis(S_VERTICAL);
            return _axis;
        }
    }
    public Vector2 RawAxis
    {
        get
        {
            _axis.x = Input.GetAxisRaw(S_HORIZONTAL);
            _axis.y = Input.GetAxisRaw(S_VERTICAL);
            return _axis;
        }
    }

    #endregion

    #region Buttons

    private const string S_JUMP = "Jump";
    private const string S_FIRE1 = "Fire1";

    /// <summary>
    /// GetButtonDown is true only during the frame of the press.
    /// </summary>
    public bool Jump
    {
        get { return Input.GetButtonDown(S_JUMP); }
    }
    public bool Fire
    {
        get { return Input.GetButtonDown(S_FIRE1); }
    }

    #endregion
}
