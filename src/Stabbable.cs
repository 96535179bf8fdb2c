using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Stabbable is a bric where spear can stickStab or bounceStab
/// </summary>
public class Stabbable : Block
{
    #region Method
    public virtual void OnStabbed(com.brirorex.spear.PlayerCharacter player, RaycastHit2D raycastHit2D)
    {
        OnStabbedEvent.Invoke();

        nAudio.MultiSoundObjectEmitter emitter = player.GetComponentInChildren<nAudio.MultiSoundObjectEmitter>();
        if(emitter)
        {
            emitter.Stop(12);
        }
    
    }
    #endregion

    #region Fields
    public UnityEvent OnStabbedEvent;
    #endregion
}
