using UnityEngine;
using UnityEngine.UI;

namespace Cynevik {
	public class CreditsBase : MonoBehaviour {
		// Use this for initialization
		void Start() {
			
		}
		
		// Update is called once per frame
		void Update() {
			
		}

		public void BackToMainMenu() {
			// A scene named "MainMenu" must be in the build.
			Application.LoadLevel("MainMenu");
		}
	}
}
