/*
 * Drives an equipment button and its radial timer from item events: each equip or activation
 * notice goes to the button's controller first, then this component handles the timer image. On
 * equip the timer fill is reset to zero and the timer fades in. On a propeller hat's first
 * activation a coroutine copies the hat's remaining usage fraction into the fill each frame. On a
 * later activation the button is told the item is gone, the countdown stops and the timer fades
 * out. Awake must run before any notice arrives, since it caches the components the notices use.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace Cynevik {
	public class ActivateEquipmentButtonBase : MonoBehaviour {
		public GameObject timer;
		public GameObject button;

		private ActivateEquipmentButtonController buttonCtrl;
		private Image timerImage;
		private AnimatedEnabler timerEnabler;

		void Awake() {
			timerImage = timer.GetComponent<Image>();
			timerEnabler = timer.GetComponent<AnimatedEnabler>();
			buttonCtrl = button.GetComponent<ActivateEquipmentButtonController>();
		}

		public void NotifyItemEquipped(ItemBase item) {
			buttonCtrl.NotifyItemEquipped(item);
			timerImage.fillAmount = 0;
			timerEnabler.EnableObject();
		}

		public void NotifyItemActivated(ItemBase item) {
			buttonCtrl.NotifyItemActivated(item);
			var propeller = item as PropellerHatBase;
			if (propeller != null) {
				// The count is read after the controller has switched sprites: 1 starts the
				// countdown, 2 or more treats the hat as spent, and 0 or below changes nothing
				// here.
				if (propeller.activations == 1) {
					StartCoroutine(Countdown(propeller));
				} else if (propeller.activations > 1) {
					HandleItemDepleted(propeller);
				}
			}
		}

		private void HandleItemDepleted(ItemBase item) {
			buttonCtrl.NotifyItemDestroyed(item);
			// Halts the Countdown coroutine so it stops writing the fill while the timer fades
			// out.
			StopAllCoroutines();
			timerEnabler.DisableObject();
		}

		IEnumerator Countdown(PropellerHatBase hat) {
			// With usageTime 3 and maxUsageTime 6 the fill is 0.5. The loop only reads the hat, so
			// whatever lowers usageTime drives it, and the last fill written is the one from
			// before usageTime reached zero.
			while (hat.usageTime > 0) {
				timerImage.fillAmount = (hat.usageTime / hat.maxUsageTime);
				yield return null;
			}
		}
	}
}
