/*
 * Keeps the dog's rear at the end of the tube. Update feeds the animator run, fly and speed values
 * from MoveHead and DogTube and sets the Grounder's height offset. OnAnimatorMove places the rear
 * at the tube end pose. Start finds those objects by the "DogTube" and "Player" tags, so both must
 * exist in the scene. Animation events call the trigger and sound methods.
 */
using UnityEngine;

namespace Cynevik {
	[RequireComponent(typeof(Animator))]
	public class DogRearBase : MonoBehaviour {
		private DogTube dogTube;
		private MoveHead moveHead;
		private Animator animator;
		private Grounder grounder;
		private Transform tf;
		private GameManager gameManager;

		void Start() {
			tf = transform;
			animator = GetComponent<Animator>();
			grounder = GetComponent<Grounder>();
			dogTube = GameObject.FindWithTag("DogTube").GetComponent<DogTube>();
			moveHead = GameObject.FindWithTag("Player").GetComponent<MoveHead>();
			gameManager = GameManager.instance;
		}

		void Update() {
			// Set animator parameters
			animator.SetFloat(Animations.Dog.Param_Run, moveHead.run);
			float flyingHeight = dogTube.tubeEndFlyingHeight;
			if (grounder != null) {
				grounder.heightOffset = flyingHeight;
			}
			animator.SetBool(Animations.Dog.Param_Fly, ShouldTriggerFlyingAnimation(flyingHeight));
			animator.SetFloat(Animations.Dog.Param_Speed, dogTube.speedMultiplier);
		}

		void OnAnimatorMove() {
			// Because OnAnimatorMove is defined, the Animator does not apply root motion itself,
			// so the pose comes only from the tube.
			tf.position = dogTube.tubeEndPosition;
			tf.rotation = dogTube.tubeEndRotation;
		}

		// Called by animations
		public void StartCollision() {
			animator.SetTrigger(Animations.Dog.Trigger_Collide);
		}

		// Called by animations
		public void StartRearKick() {
			animator.SetTrigger(Animations.Dog.Trigger_Extend);
		}

		// Called by animations
		public void PlayExtensionSound() {
			gameManager.audioPlayer.DogExtend(0);
		}
		
		public static bool ShouldTriggerFlyingAnimation(float flyingHeight) {
			// Heights above 0.5 count as flying, so 0.5 itself does not.
			return flyingHeight > 0.5f;
		}
	}
}
