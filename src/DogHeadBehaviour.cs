using UnityEngine;

namespace Cynevik {
	public class DogHeadBehaviour : StateMachineBehaviour {
		private bool collisionTriggered;

		public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {

		}

		public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
			// Only allow triggering collision state post if we are entering the collision state.
			if (!collisionTriggered
				&& stateInfo.fullPathHash == Animations.Dog.State_Collide
				&& stateInfo.normalizedTime >= 1f) {
				// The flag is never reset, so this fires once per behaviour instance after Collide
				// finishes.
				GameManager.instance.DoPostCollision();
				collisionTriggered = true;
			}
		}
	}
}
