using UnityEngine;

namespace Cynevik {
	public class ComingSoonBase : MonoBehaviour {
		// Destroy the coming soon object
		public void Destroy() {	
			// This removes the whole GameObject. The call resolves to Object.Destroy because it
			// takes an argument.
			Destroy(this.gameObject);
		}
	}
}
