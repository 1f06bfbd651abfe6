/*
 * Shows or hides the equipment button and swaps its normal and pressed sprites as a propeller hat
 * is equipped, activated and destroyed. Each notice returns at once unless the item carries the
 * "PropellerHat" tag, so other items leave the button as it is. Showing and hiding go through the
 * required AnimatedEnabler, which fades the alpha.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Cynevik {
	[RequireComponent(typeof(AnimatedEnabler))]
	public class ActivateEquipmentButtonController : MonoBehaviour {
		public Sprite propellerHatUp;
		public Sprite propellerHatUpPressed;
		public Sprite propellerHatDown;
		public Sprite propellerHatDownPressed;

		private AnimatedEnabler enabler;
		private Image image;
		private Button button;

		void Awake() {
			enabler = GetComponent<AnimatedEnabler>();
			image = GetComponent<Image>();
			button = GetComponent<Button>();
		}

		public void NotifyItemEquipped(ItemBase item) {
			if (!item.CompareTag("PropellerHat")) return;

			enabler.EnableObject();
			ChangeImages(propellerHatUp, propellerHatUpPressed);
		}

		public void NotifyItemActivated(ItemBase item) {
			if (!item.CompareTag("PropellerHat")) return;

			ChangeImages(propellerHatDown, propellerHatDownPressed);
		}

		public void NotifyItemDestroyed(ItemBase item) {
			if (!item.CompareTag("PropellerHat")) return;

			enabler.DisableObject();
		}

		/// <summary>
		/// The Image sprite is always set, but the pressed sprite only when a Button is present.
		/// spriteState is a struct, so it is copied, changed and assigned back; changing a field of
		/// the returned copy would not reach the button.
		/// </summary>
		void ChangeImages(Sprite up, Sprite pressed) {
			image.sprite = up;
			if (button != null) {
				var spriteState = button.spriteState;
				spriteState.pressedSprite = pressed;
				button.spriteState = spriteState;
			}
		}
	}
}
