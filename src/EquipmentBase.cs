using UnityEngine;

namespace Cynevik {
	/// <summary>
	/// An item that is equipped when picked up, and activated by the player.
	/// </summary>
	public class EquipmentBase : ItemBase {
		protected override void PickUp() {
			gameManager.NotifyItemEquipped(this);
		}

		public virtual void Activate() {
			gameManager.NotifyItemActivated();
		}
	}
}
