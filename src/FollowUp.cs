/*
 * Points the animated object's up axis opposite the player's move vector once normalized time
 * reaches m_AtPercentage, and resets its right axis on exit.
 */
using UnityEngine;
using com.brirorex.spear;

public class FollowUp : StateMachineBehaviour
{
    public float m_AtPercentage;
    /// <summary>
    /// This field is static, so one player is shared by every instance; the player hands itself
    /// over through SetPlayer in its Awake.
    /// </summary>
    public static PlayerCharacter m_Player;

    public void SetPlayer(PlayerCharacter player)
    {
        m_Player = player;
    }

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (stateInfo.normalizedTime >= m_AtPercentage)
        {
            animator.transform.up = -m_Player.m_MoveVector;
        }
    }

    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (stateInfo.normalizedTime >= m_AtPercentage)
        {
            animator.transform.up = -m_Player.m_MoveVector;
        }
    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.transform.right = Vector3.right;
    }
}
