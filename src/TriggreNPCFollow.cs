/*
 * When a player-tagged collider enters this trigger, the listed followers run toward it. When it
 * leaves, they are marked out of range, so SetModeRunToPlayer sends them to idle.
 */
using System.Collections.Generic;
using UnityEngine;

public class TriggreNPCFollow : MonoBehaviour
{
    string playerTag = "Player";

    [SerializeField] List<NPCFollowPlayer> followers = new List<NPCFollowPlayer>();
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.tag == playerTag)
        {
            foreach (NPCFollowPlayer follow in followers)
            {
                follow.m_targetOutOfRange = false;
                follow.SetTarget(collision.transform);
                follow.SetModeRunToPlayer();
            }
        }
    }
    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.tag == playerTag)
        {
            foreach (NPCFollowPlayer follow in followers)
            {
                follow.m_targetOutOfRange = true;
                follow.SetTarget(collision.transform);
                follow.SetModeRunToPlayer();
            }
        }

        // Any follower NPC that itself leaves the trigger is set to idle, whatever its tag.
        if (collision.transform.GetComponent<NPCFollowPlayer>() != null)
        {
            collision.transform.GetComponent<NPCFollowPlayer>().SetModeVoid();
        }
    }
}
