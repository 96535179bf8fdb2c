/*
 * Keeps a barrel organ sound playing while enabled and slides it along the organ with the player.
 * Each frame the sound is placed at the player's x, clamped between startPoint and endPoint, on
 * this object's y. Disabling the component stops the emitter.
 */
using UnityEngine;
using nAudio;


public class BarelOrganSound : MonoBehaviour
{
    public bool horizontal=true;
    public SoundObjectEmitter soundObjectEmitter;
    public Transform startPoint;
    public Transform endPoint;

    public Vector3 position;
    public Vector3 PlayerPosition
    {
        get 
        {
            Vector3 playerPosition = GameManager.Instance.Player.transform.position;
            // Example: start x 2, end x 10 and the player at x 15 give x 10; the result is also
            // stored in position.
            playerPosition.x = Mathf.Clamp(playerPosition.x, startPoint.position.x, endPoint.position.x);
            playerPosition.y = transform.position.y;
            playerPosition.z = 0;
            position = playerPosition;
            return  playerPosition;
        }
    }

    public void OnDisable()
    {
        soundObjectEmitter.Stop();
    }

    // Update is called once per frame
    void Update()
    {
        if (enabled)
        {
            // A sound that is not yet playing gets parameter 0 reset to 0 before PlayOnce, so each
            // start begins from zero.
            if (!soundObjectEmitter.SoundObject.IsPlaying)
            {     
                soundObjectEmitter.SoundObject.ChangeParameter(0, 0);
            }
            soundObjectEmitter.PlayOnce(transform);
            if (soundObjectEmitter.SoundObject.IsPlaying)
            {
                soundObjectEmitter.SoundObject.Position = PlayerPosition;
            }
        }
    }
}
