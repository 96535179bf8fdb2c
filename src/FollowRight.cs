/*
 * Turns the animated object so its right axis follows the parent player's move vector times its
 * facing, once the state's normalized time reaches m_AtPercentage. On exit it restores world
 * right.
 */
using UnityEngine;
using com.brirorex.spear;

public class FollowRight : StateMachineBehaviour
{
    public float m_AtPercentage;
    public PlayerCharacter m_Player;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Normalized time keeps growing across loops, so a threshold of 0.5 is met halfway through
        // the first pass and stays met from then on.
        if (stateInfo.normalizedTime >= m_AtPercentage)
        {
            animator.transform.right = animator.GetComponentInParent<PlayerCharacter>().m_MoveVector * animator.GetComponentInParent<PlayerCharacter>().GetFacing();        
        }
    }

    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (stateInfo.normalizedTime >= m_AtPercentage)
        {
            animator.transform.right = animator.GetComponentInParent<PlayerCharacter>().m_MoveVector * animator.GetComponentInParent<PlayerCharacter>().GetFacing();
        }
    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.transform.right = Vector3.right;
    }
}
