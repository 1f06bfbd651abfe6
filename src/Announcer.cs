/*
 * Shows a sprite on its Image and plays the announcer animation. Display stores the sprite and
 * raises a flag, and the next Update turns the flag into the Animate trigger, so the trigger is
 * set at most once per frame however often Display is called. Start hides the image, and
 * SetVisible toggles it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Cynevik {
	[RequireComponent(typeof(Animator))]
	public class Announcer : MonoBehaviour {
		public Sprite sugarRush;

		public int animationCount;

		private Animator animator;
		private Image image;
		private bool setTrigger;

		void Start() {
			animator = GetComponent<Animator>();
			image = GetComponent<Image>();
			image.enabled = false;
		}
		
		void Update() {
			if (setTrigger) {
				animator.SetTrigger(Animations.Announcer.Trigger_Animate);
				setTrigger = false;
			}
		}

		public void Display(Sprite sprite) {
			this.image.sprite = sprite;
			this.setTrigger = true;
		}

		public void SetVisible(bool visible) {
			image.enabled = visible;
		}
	}
}
