using UnityEngine;

namespace Cynevik {
	public class EnterNameDialogBase : MonoBehaviour {
		/// <summary>
		/// Called by the name field's end of edit: keeps the name and closes the dialog.
		/// </summary>
		public void NameEntered(string playerName) {
			Services.preferences.playerName = playerName;
			Destroy(gameObject);
		}
	}
}
