using UnityEngine;

namespace Cynevik {
	/// <summary>
	/// The pause menu's buttons.
	/// </summary>
	public class PauseMenuBase : MonoBehaviour {
		public void Resume() {
			GameManager.instance.Resume();
			Destroy(gameObject);
		}

		public void BackToMainMenu() {
			GameManager.instance.BackToMainMenu();
		}

		public void Quit() {
			GameManager.instance.Quit();
		}
	}
}
