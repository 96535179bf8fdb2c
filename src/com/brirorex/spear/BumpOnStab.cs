/*
 * Reacts to a stab by pushing the player straight back from the hit point. It may also restore the
 * player's dash. It raises OnBump and plays the bounce sound with this surface's material value.
 */
using nAudio;
using UnityEngine;

namespace com.brirorex.spear
{
    public class BumpOnStab : Stabbable
    {
        public PlayerSettings m_Settings;
        public System.Action OnBump;

        [SerializeField] SoundObject stabEvent;

        [SerializeField][Range(1, 6)] int material = 1;

        public override void OnStabbed(PlayerCharacter player, RaycastHit2D raycastHit2D)
        {
            base.OnStabbed(player, raycastHit2D);
            if (OnBump != null)
                OnBump();
            Vector2 dir = raycastHit2D.point - (Vector2)player.transform.position;
            player.SpawnVfxOnStab(transform, dir);

            // dir points from the player to the hit, so a hit on the right propels left at
            // BouncePower.
            player.SetActionPropel(-new Vector2(dir.x, dir.y).normalized * m_Settings.BouncePower, m_Settings.BounceDeceleration, m_Settings.BounceInputDeceleration);
            // With ResetOnBounce true, the player can dash again after the bounce.
            player.m_HasDashed = !player.m_Settings.ResetOnBounce;


            MultiSoundObjectEmitter multiSoundObjectEmitter = player.GetComponentInChildren<MultiSoundObjectEmitter>();
            if (multiSoundObjectEmitter)
            {
                // The material (1 to 6) is written to the event's first parameter before it plays.
                SoundObject _event = multiSoundObjectEmitter.GetSoundObject((int)Events.SD_Perso_RebondJus);
                if (_event)
                    _event.ChangeParameter(0, material);

                multiSoundObjectEmitter.Play((int)Events.SD_Perso_RebondJus);
            }
        }
    }
}
