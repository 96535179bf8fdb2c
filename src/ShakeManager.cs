using UnityEngine;

/// <summary>
/// Class ShakeManager contains shakes launcher
/// </summary>
public class ShakeManager : MonoBehaviour
{
    #region Fields

    public Shake3D m_shake3D;
    public SpringShake m_springShake;
    public Shake currentShake;

    #endregion

  
    #region Methods

    /// <summary>
    /// This function is Use to launch Shake 2D on main camera (x,y axis)
    /// </summary>
    public void SpringShake()
    {
        currentShake = m_springShake;
        LaunchShake();
    }
    /// <summary>
    /// This function is Use to launch Shake 3D on main camera (z axis)
    /// </summary>
    public void Shake3D()
    {
        currentShake = m_shake3D;
        LaunchShake();
    }
    private void LaunchShake()
    {
        currentShake.enabled = true;
        currentShake.StartShake();
    }

    #endregion
}
