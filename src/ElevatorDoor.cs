/*
 * On entering an animator state, moves the animator's sprite to a chosen sorting layer and order.
 * The enum values become layer names through ToString, so they must match the project's sorting
 * layer names exactly.
 */
using UnityEngine;

public class ElevatorDoor : StateMachineBehaviour
{
    public enum E_SortingLayerName
    {
        Floor,
        GateAndGround,
        Ground
    }

    [SerializeField]
    public E_SortingLayerName m_sortingLayer;
    [SerializeField]
    public int m_sortingOrder;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        SpriteRenderer anAnimatorSpriteRenderer = animator.GetComponent<SpriteRenderer>();
        anAnimatorSpriteRenderer.sortingLayerName = m_sortingLayer.ToString();
        anAnimatorSpriteRenderer.sortingOrder = m_sortingOrder;
    }

}
