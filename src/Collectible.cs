/*
 * A pickup that reacts to its first trigger contact. It plays a pitched sound, raises the shared
 * CollectibleCombo counters, refills the combo timer, fires OnCollect and destroys itself after
 * m_destroyTime. While its room is entered, it also follows the sprite frames that the combo
 * broadcasts.
 */
using UnityEngine;
using UnityEngine.Events;
using nAudio;

public class Collectible : BehaviourBricks
{
    [SerializeField]
    private SpriteRenderer m_spriteRenderer;

    [SerializeField]
    private float m_destroyTime;

    [SerializeField]
    private UnityEvent OnCollect;

    [SerializeField]
    private SoundObjectEmitter Collectible_musical_pickup;




    [SerializeField]
    private SoundGlobalParameter chords;


    [SerializeField]
    private string prefixSound= "Collectible_musical_pickup_";

    [SerializeField]
    private bool collect = false;

    protected override void OnEnterRoom()
    {
        base.OnEnterRoom();

        // The subscription follows room presence, so only collectibles in the current room
        // animate. OnDestroy unsubscribes again in case the object is destroyed while still in the
        // room.
        CollectibleCombo.OnSwichSpriteCollectible += SwitchSprite;
    }

    protected override void OnLeaveRoom()
    {
        base.OnLeaveRoom();

        CollectibleCombo.OnSwichSpriteCollectible -= SwitchSprite;
    }

    protected override void OnDestroy()
    {
        CollectibleCombo.OnSwichSpriteCollectible -= SwitchSprite;
        base.OnDestroy();

    }
    void SwitchSprite(Sprite newSprite)
    {
        m_spriteRenderer.sprite = newSprite;
    }

    private void PlaySound()
    {
        // The parameter value is truncated to an int to choose the clip. With the default prefix,
        // 2.7 plays "Collectible_musical_pickup_2".
        var index = (int)chords.CurrentValue;

        nAudio.AudioManager.Instance.PlayOneShot(prefixSound + index.ToString(), transform.position);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (!collect)
        {
            // The flag is set first so that further contacts during the destroy delay are ignored.
            // Any collider counts here, since no tag is checked.
            collect = true;
            PlaySound();
            CollectibleCombo.Instance.m_globalCounter++;
            CollectibleCombo.Instance.Combo++;
            CollectibleCombo.Instance.Time = CollectibleCombo.Instance.intervalTime;

            

            OnCollect.Invoke();

            Destroy(this.gameObject, m_destroyTime);
        }
    }
}
