using UnityEngine;

namespace Cynevik {
	/// <summary>
	/// The game's shared services.
	/// </summary>
	public static class Services {
		private static Audio _audio;

		public static readonly Scenes scenes = new Scenes();
		public static readonly Preferences preferences = new Preferences();

		/// <summary>
		/// The one audio hub, made on first use. It keeps itself across scene loads.
		/// </summary>
		public static Audio audio {
			get {
				if (_audio == null) {
					_audio = new GameObject("Audio").AddComponent<Audio>();
				}
				return _audio;
			}
		}

		public class Scenes {
			public void LoadMainMenu() {
				Application.LoadLevel("MainMenu");
			}
		}

		public class Preferences {
			public string playerName {
				get { return PlayerPrefs.GetString("playerName", null); }
				set { PlayerPrefs.SetString("playerName", value); }
			}
		}
	}
}
