using UnityEngine;

namespace Cynevik {
	public class AnnouncerBehaviour : StateMachineBehaviour {
		public const int ANIMATION_COUNT = 1;
		private Announcer announcer;

		void OnEnable() {
			// A GameObject tagged "Announcer" with an Announcer component must exist when this
			// behaviour is enabled.
			announcer = GameObject.FindWithTag("Announcer").GetComponent<Announcer>();
		}

		public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
			announcer.SetVisible(false);
		}

		public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
			// At the end of the state transition, assign a new announcer animation.
			animator.SetInteger(Animations.Announcer.Param_AnimationIndex, GetRandomAnimationIndex());
			announcer.SetVisible(true);
		}

		int GetRandomAnimationIndex() {
			// The integer Random.Range excludes its maximum, so the index is below the announcer's
			// animationCount.
			return Random.Range(0, announcer.animationCount);
		}
	}}
