/*
 * When the animator leaves this state, tells the game manager's player that the intro animation
 * ended.
 */
using com.brirorex.spear;
using UnityEngine;

public class AnimIntro : StateMachineBehaviour
{
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        GameManager.Instance.Player.OnEndAnimIntro();
    }
}
