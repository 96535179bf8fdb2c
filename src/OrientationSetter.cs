/*
 * Aligns the animated object's right axis with the player's move vector for the whole state. It
 * holds the sprite flip the player had at state entry by passing that flag to UpdateFacing every
 * frame.
 */
using UnityEngine;
using com.brirorex.spear;

public class OrientationSetter : StateMachineBehaviour
{
    public PlayerCharacter m_Player;


    private bool m_flipXOld = false;
    private bool m_dir = false;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // The player is looked up in the animator's parents only when none is assigned, and the
        // result is kept for later entries.
        if(m_Player==null) { m_Player = animator.GetComponentInParent<PlayerCharacter>(); }
        animator.transform.right = m_Player.m_MoveVector;

        m_flipXOld = m_Player.GetFacing() < 0;
        m_dir = m_Player.m_MoveVector.x < 0;
        m_Player.UpdateFacing(false,m_flipXOld);
    }

    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.transform.right = m_Player.m_MoveVector;
        m_Player.UpdateFacing(false, m_flipXOld);
    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.transform.right = Vector3.right;
    }
}
