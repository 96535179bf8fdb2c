/*
 * Asset naming an FMOD bank. Load, UnLoad and DestroyBank pass this asset to the AudioManager
 * singleton, which does the work.
 */
using FMODUnity;
using nAudio;
using UnityEngine;

[CreateAssetMenu(menuName = "Audio/BankObject")]
public class BankObject : ScriptableObject
{
    #region Public
    [BankRef] public string m_bankName;
    #endregion

    #region Methodes
    public void Load()
    {
        AudioManager.Instance.LoadBank(this);
    }

    public void UnLoad()
    {
        AudioManager.Instance.UnLoadBank(this);
    }

    public void DestroyBank()
    {
        AudioManager.Instance.DestroyBank(this);
    }
    #endregion
}
