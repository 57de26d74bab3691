/*
 * Animator state hook that calls MoveHandBack on entering ShowUp and MoveHand on entering Drag,
 * using the DragNDropView on the animator's GameObject.
 */
using UnityEngine;

public class DragNDropBehaviour : StateMachineBehaviour
{
    override public void OnStateEnter(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
    {
        if (animatorStateInfo.IsName("ShowUp"))
            animator.GetComponent<DragNDropView>().MoveHandBack();

        if (animatorStateInfo.IsName("Drag"))
            animator.GetComponent<DragNDropView>().MoveHand();
    }
}
