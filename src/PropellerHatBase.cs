using UnityEngine;

namespace Cynevik {
	/// <summary>
	/// The first activation takes off for maxUsageTime seconds. The second, pressed again or when
	/// the time runs out, is the depletion: the hat lands and is used up.
	/// </summary>
	public class PropellerHatBase : EquipmentBase {
		public int activations;
		public float usageTime;
		public float maxUsageTime;

		public override void Activate() {
			// The manager is told once the activation is counted and the usage time set.
			activations++;
			if (activations == 1) {
				usageTime = maxUsageTime;
				gameManager.audioPlayer.ChopperFly(maxUsageTime);
			} else if (activations == 2) {
				usageTime = 0;
				gameManager.audioPlayer.ChopperLanding(maxUsageTime);
				StartCoroutine(End(Destroyer.Trigger.ItemUsed, 0));
			}
			base.Activate();
		}

		void Update() {
			if (usageTime > 0) {
				usageTime -= Time.deltaTime;
				if (usageTime <= 0) {
					Activate();
				}
			}
		}
	}
}
