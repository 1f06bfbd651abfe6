using UnityEngine;
using System.Collections;

namespace Cynevik {
	/// <summary>
	/// Waits delay seconds, then scales the object down to nothing over duration.
	/// </summary>
	public class ShrinkDestroyer : Destroyer {
		protected override Coroutine DoStartDestroying() {
			return StartCoroutine(Shrink());
		}

		IEnumerator Shrink() {
			yield return new WaitForSeconds(delay);
			Vector3 scale = transform.localScale;
			for (float time = 0; time < duration; time += Time.deltaTime) {
				transform.localScale = scale * (1 - time / duration);
				yield return null;
			}
			transform.localScale = Vector3.zero;
		}
	}
}
