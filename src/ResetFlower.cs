/*
 * Resets a flower puzzle by disabling every SoundEvent below this object and showing each
 * SpriteSheetReader's first sprite; readers with empty sprite lists are left as they are.
 */
using UnityEngine;
using nAudio;

public class ResetFlower : MonoBehaviour
{

    public void ResetGrammoFlower()
    {
        foreach (SoundEvent soundEvent in GetComponentsInChildren<SoundEvent>())
        {
            soundEvent.enabled = false;
        }

        foreach (SpriteSheetReader spriteSheetReader in GetComponentsInChildren<SpriteSheetReader>())
        {
            if (spriteSheetReader.Sprites.Count != 0)
            {
                spriteSheetReader.SpriteRenderer.sprite = spriteSheetReader.Sprites[0];
            }
        }
    }
}
