/*
 * A tutorial sign that shows a control sprite for its SignType, blinks its light while the player
 * is in its room, and can ring a bell animation. Update silences the sign's sound whenever a menu
 * sound is playing or the main menu is open, and reactivates the emitter otherwise. OnEnterRoom
 * and OnLeaveRoom toggle the LightBlink component, whose own enable and disable hooks start and
 * stop the blink.
 */
using System.Collections.Generic;
using UnityEngine;
using nAudio;

[System.Serializable]
public class SignSettings
{
    public SignType m_type;

    public Sprite m_spritePC;
    public Sprite m_spriteSwitch;
}

public class SignTuto : BehaviourBricks
{
    [SerializeField]
    private SpriteRenderer m_midSign;

    [SerializeField]
    List<SignSettings> m_listSettings;

    [SerializeField]
    Animator m_bell;

    [SerializeField]
    SignType m_type;

    [SerializeField]
    LightBlink m_lightBlink;

    [SerializeField]
    int m_indexPannelDisplay = 0;

    /// <summary>
    /// Parameter hash computed once, so ActivateBell avoids a string lookup on each call.
    /// </summary>
    protected readonly int m_hashBellRing = Animator.StringToHash("BellRing");
    [SerializeField]
    MultiSoundObjectEmitter multiSoundObjectEmitter;

    public List<SoundObject> menusSoundObjects = new List<SoundObject>();

    protected override void Start()
    {
        base.Start();
    }

    private void OnDisable()
    {
        if(multiSoundObjectEmitter)
            multiSoundObjectEmitter.Stop(1);
    }

    /// <summary>
    /// Editor hook: stores the index of the first settings entry matching m_type and shows its PC
    /// sprite; with no match, both stay unchanged.
    /// </summary>
    private void OnValidate()
    {
        for (int i = 0; i < m_listSettings.Count; i++)
        {
            if (m_type == m_listSettings[i].m_type)
            {
                m_indexPannelDisplay = i;
                m_midSign.sprite = m_listSettings[m_indexPannelDisplay].m_spritePC;
                return;
            }
        }
    }
    private void Update()
    {
        bool playing = false;
        // Any playing menu sound is enough to mute the sign.
        for (int i = 0; i < menusSoundObjects.Count; i++)
        {
            if (menusSoundObjects[i].IsPlaying)
                playing = true;
        }

        if ((playing || com.brirorex.spear.UIManager.Instance.isMainMenuActive) && multiSoundObjectEmitter)
        {
            multiSoundObjectEmitter.Stop(1);
            multiSoundObjectEmitter.Stop(0);
            // The emitter stays inactive, with indexes 0 and 1 stopped, until a frame with no menu
            // sound and no main menu.
            multiSoundObjectEmitter.IsActive = false;
            return;
        }

        if (multiSoundObjectEmitter)
            multiSoundObjectEmitter.IsActive = true;
    }

    protected override void OnEnterRoom()
    {
        base.OnEnterRoom();
        m_lightBlink.enabled = true;
    }

    protected override void OnLeaveRoom()
    {
        base.OnLeaveRoom();
        m_lightBlink.enabled = false;
    }

    public void ActivateBell()
    {
        m_bell.SetTrigger(m_hashBellRing);
    }
}
