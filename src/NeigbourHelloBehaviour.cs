/*
 * Animator state script that makes the parent Neighbor play its hello sound each time the state is
 * entered.
 */
using UnityEngine;

public class NeigbourHelloBehaviour : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.GetComponentInParent<Neighbor>().SayHello();
    }
}
