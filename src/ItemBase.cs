using UnityEngine;
using System.Collections;

namespace Cynevik {
	/// <summary>
	/// An item on the terrain. It expires when its lifetime is over, and food is eaten when the
	/// player touches it. Either way its destroyers of that trigger run before it is destroyed.
	/// </summary>
	public class ItemBase : MonoBehaviour {
		public Vector3 upDirection = Vector3.up;

		protected GameManager gameManager;
		private Coroutine lifetimeCoroutine;

		public void Init(GameManager gameManager, Vector3 position, Quaternion rotation, float lifetime) {
			this.gameManager = gameManager;
			transform.position = position;
			transform.rotation = rotation;
			lifetimeCoroutine = StartCoroutine(End(Destroyer.Trigger.ItemExpired, lifetime));
		}

		void OnTriggerEnter(Collider other) {
			// Only the first touch counts: a picked up item no longer has its lifetime.
			if (lifetimeCoroutine != null && other.CompareTag("Player")) {
				StopCoroutine(lifetimeCoroutine);
				lifetimeCoroutine = null;
				foreach (var destroyer in GetComponents<Destroyer>()) {
					if (destroyer.trigger == Destroyer.Trigger.ItemExpired) {
						destroyer.AbortDestroying();
					}
				}
				PickUp();
			}
		}

		protected virtual void PickUp() {
			StartCoroutine(End(Destroyer.Trigger.ItemPickedUp, 0));
		}

		/// <summary>
		/// After the delay, runs the destroyers of the trigger one after another, then tells the
		/// manager and destroys the item.
		/// </summary>
		protected IEnumerator End(Destroyer.Trigger trigger, float delay) {
			yield return new WaitForSeconds(delay);
			foreach (var destroyer in GetComponents<Destroyer>()) {
				if (destroyer.trigger == trigger) {
					yield return destroyer.StartDestroying();
				}
			}
			gameManager.NotifyItemDestroyed(transform);
			Destroy(gameObject);
		}
	}
}
