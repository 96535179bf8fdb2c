/*
 * Reacts to a stab by raising OnStab and making the player stick at the hit, which sets
 * m_PlayerSticked. It also plays the sticking sound. It listens for the player's unstick event to
 * clear m_PlayerSticked.
 */
using nAudio;
using System;
using UnityEngine;

namespace com.brirorex.spear
{
    public class StickOnStab : Stabbable
    {
        public bool m_PlayerSticked = false;
        public System.Action OnStab;

        public override void OnStabbed(PlayerCharacter player, RaycastHit2D raycastHit2D)
        {
            if (OnStab != null)
                OnStab();
            // Subscribed before the stick starts so the unstick notification reaches this handler.
            player.OnUnStick += PlayerCharacter_OnUnStick;
            base.OnStabbed(player, raycastHit2D);
            player.SetActionStick(raycastHit2D);
            m_PlayerSticked = true;
            player.SpawnVfxOnStab(transform, Vector3.zero);

            MultiSoundObjectEmitter multiSoundObjectEmitter = player.GetComponentInChildren<MultiSoundObjectEmitter>();
            if (multiSoundObjectEmitter)
            {
                multiSoundObjectEmitter.Play((int)Events.SD_Perso_Gloup);
            }
        }

        protected virtual void PlayerCharacter_OnUnStick(PlayerCharacter player)
        {
            m_PlayerSticked = false;
            // The handler removes itself, so each subscription fires only once.
            player.OnUnStick -= PlayerCharacter_OnUnStick;
        }
    }
}
