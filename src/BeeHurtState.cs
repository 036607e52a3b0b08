/*
 * An animator state behaviour whose state-entry callback does nothing.
 */
using UnityEngine;

public class BeeHurtState : StateMachineBehaviour {

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
	}
}
