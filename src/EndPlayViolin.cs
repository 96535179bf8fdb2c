/*
 * On leaving the animator state, raises the static PlayerCharacter.OnEndViolin event with this
 * animator.
 */
using UnityEngine;
using com.brirorex.spear;

public class EndPlayViolin : StateMachineBehaviour
{
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {       
        PlayerCharacter.OnEndViolin.Invoke(animator);
    }
}
