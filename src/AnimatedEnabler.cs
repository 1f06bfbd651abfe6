/*
 * Shows and hides a UI object by fading its CanvasRenderer alpha along a curve over duration
 * seconds. The GameObject is activated before a fade in and deactivated once a fade out completes.
 * Each fade cancels the one running, so the latest Enable or Disable call wins. An attached Button
 * becomes interactable when a fade in starts and non-interactable when a fade out starts, and
 * enableCalled lets an EnableObject made before Start override disableOnStart.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace Cynevik {
	[RequireComponent(typeof(CanvasRenderer))]
	public class AnimatedEnabler : MonoBehaviour {
		public bool disableOnStart;
		public AnimationCurve animation = AnimationCurve.Linear(0,0,1,1);
		public float duration;

		private CanvasRenderer renderer;
		private bool enableCalled;

		void Awake() {
			renderer = GetComponent<CanvasRenderer>();
		}

		void Start() {
			// Objects with disableOnStart start hidden, unless EnableObject was already called, and
			// EnableObject activates them again.
			if (disableOnStart && !enableCalled) {
				gameObject.SetActive(false);
			}
		}

		public void EnableObject() {
			enableCalled = true;
			StartFade(0, 1);
		}

		public void DisableObject() {
			// Starts from the current alpha, so hiding during a fade in reverses smoothly instead
			// of jumping to full first.
			StartFade(renderer.GetAlpha(), 0);
		}

		void StartFade(float from, float to) {
			if (to == 1) {
				gameObject.SetActive(true);
			}

			StopAllCoroutines();
			// A fade in has just activated the object, but a fade out on an already inactive
			// object starts nothing, as Unity cannot start coroutines on inactive objects.
			if (gameObject.activeSelf) {
				StartCoroutine(Fade(from, to));
			}
		}

		IEnumerator Fade(float from, float to) {
			var button = GetComponent<Button>();
			if (button != null) {
				if (to == 1) {
					button.interactable = true;
				} else if (to == 0) {
					button.interactable = false;
				}
			}

			float time = 0;
			// With duration 0.5 and a linear curve, after 0.25 s t is 0.5 and a fade from 0 to 1
			// sets alpha 0.5. A duration of zero or less skips the loop and snaps to the target.
			while (time < duration) {
				float t = (time / duration);
				float s = animation.Evaluate(t);
				float val = Mathf.Lerp(from, to, s);
				renderer.SetAlpha(val);
				yield return null;
				time += Time.deltaTime;
			}

			// The loop exits on the first frame past duration, so the exact end alpha is set here.
			renderer.SetAlpha(to);
			if (to == 0) {
				gameObject.SetActive(false);
			}
		}
	}
}
