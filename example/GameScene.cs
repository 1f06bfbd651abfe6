// The engine's part, not the game's: builds the Game scene from the game's own classes, set up and
// wired as the scene file holds them, and runs its frames on typed commands. Art is a blank
// placeholder.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static System.FormattableString;

namespace Cynevik {
	public class GameScene {
		public const float FRAME_SECONDS = 1 / 60f;
		public const string USAGE = "usage: wait S | press Escape | press Activate Equipment | touch Donut|IceCream|PropellerHat | collide | resume | menu | quit | name TEXT";

		public GameManager gameManager;
		public Collider head;
		public DogRearBase dogRear;
		public DogHeadBehaviour dogHead;
		public GameObject hud;
		public GameObject timer;
		public GameObject button;

		/// <summary>
		/// A fresh Game scene after its first frame. Objects are made inactive and wake once their
		/// fields are set, as a loaded scene's do.
		/// </summary>
		public static GameScene Build() {
			Host.Reset();
			Application.loadedLevelName = "Game";
			var scene = new GameScene();
			var objects = new List<GameObject>();
			GameObject Make(string name, string tag, params Type[] components) {
				var gameObject = new GameObject(name) { tag = tag };
				gameObject.SetActive(false);
				foreach (var type in components) {
					gameObject.AddComponent(type);
				}
				objects.Add(gameObject);
				return gameObject;
			}
			GameObject Prefab(string tag, params Type[] components) {
				var prefab = Host.Prefab(tag, tag);
				foreach (var type in components) {
					prefab.AddComponent(type);
				}
				return prefab;
			}
			GameObject Item(string tag, Type type) {
				var item = Prefab(tag, type);
				foreach (var trigger in Enum.GetValues<Destroyer.Trigger>()) {
					var destroyer = item.AddComponent<ShrinkDestroyer>();
					destroyer.trigger = trigger;
					destroyer.duration = 0.5f;
				}
				return item;
			}

			Make("Terrain", "Terrain", typeof(TerrainBase)).transform.rotation = Quaternion.AngleAxis(10, new Vector3(1, 0, 0));
			Make("DogTube", "DogTube", typeof(DogTube)).GetComponent<DogTube>().dogLengthMeters = 2.5f;
			scene.head = Make("Head", "Player", typeof(MoveHead), typeof(Collider)).GetComponent<Collider>();
			scene.dogRear = Make("DogRear", "Untagged", typeof(Grounder), typeof(DogRearBase)).GetComponent<DogRearBase>();
			scene.dogHead = ScriptableObject.CreateInstance<DogHeadBehaviour>();

			var manager = Make("GameManager", "GameManager", typeof(GameManager), typeof(AudioPlayer));
			var audioPlayer = manager.GetComponent<AudioPlayer>();
			audioPlayer.chopperFlyVolume = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.1f, 1), new Keyframe(0.66f, 1), new Keyframe(1, 0));
			audioPlayer.chopperFlyPitch = new AnimationCurve(new Keyframe(0, 0.5f), new Keyframe(0.1f, 1), new Keyframe(0.66f, 1.2f), new Keyframe(1, 0.6f));
			var gameManager = scene.gameManager = manager.GetComponent<GameManager>();
			gameManager.levelBounds = new Rect(-50, -50, 100, 100);
			gameManager.foodSpawnBounds = new Rect(-20, -20, 40, 40);
			gameManager.donutPrefab = Item("Donut", typeof(ItemBase));
			gameManager.iceCreamPrefab = Item("IceCream", typeof(ItemBase));
			var hat = Item("PropellerHat", typeof(PropellerHatBase));
			hat.GetComponent<PropellerHatBase>().maxUsageTime = 5;
			gameManager.itemPrefabs = new[] { gameManager.donutPrefab, gameManager.iceCreamPrefab, hat };
			gameManager.pauseMenu = Prefab("PauseMenu", typeof(PauseMenuBase)).transform;
			gameManager.enterNameDialogPrefab = Prefab("EnterNameDialog", typeof(EnterNameDialogBase)).transform;
			gameManager.resultsDialogPrefab = Prefab("ResultsDialog", typeof(Text), typeof(ResultsDialogBase)).transform;

			scene.timer = Make("Timer", "Untagged", typeof(Image), typeof(AnimatedEnabler));
			scene.button = Make("ActivateEquipmentButton", "Untagged", typeof(Image), typeof(Button), typeof(ActivateEquipmentButtonController));
			foreach (var enabler in new[] { scene.timer, scene.button }.Select(o => o.GetComponent<AnimatedEnabler>())) {
				enabler.disableOnStart = true;
				enabler.duration = 0.3f;
			}
			var controller = scene.button.GetComponent<ActivateEquipmentButtonController>();
			controller.propellerHatUp = new Sprite { name = "propellerHatUp" };
			controller.propellerHatUpPressed = new Sprite { name = "propellerHatUpPressed" };
			controller.propellerHatDown = new Sprite { name = "propellerHatDown" };
			controller.propellerHatDownPressed = new Sprite { name = "propellerHatDownPressed" };
			scene.hud = Make("HUD", "HUD", typeof(ActivateEquipmentButtonBase));
			var equipmentButton = scene.hud.GetComponent<ActivateEquipmentButtonBase>();
			equipmentButton.timer = scene.timer;
			equipmentButton.button = scene.button;
			gameManager.itemEquipped = new GameManager.ItemEvent();
			gameManager.itemEquipped.AddListener(equipmentButton.NotifyItemEquipped);
			gameManager.itemActivated = new GameManager.ItemEvent();
			gameManager.itemActivated.AddListener(equipmentButton.NotifyItemActivated);
			gameManager.itemDestroyed = new GameManager.ItemEvent();
			gameManager.itemDestroyed.AddListener(controller.NotifyItemDestroyed);

			foreach (var gameObject in objects) {
				gameObject.SetActive(true);
			}
			scene.Wait(FRAME_SECONDS);
			return scene;
		}

		public void Wait(float seconds) {
			for (int i = 0; i < Math.Round(seconds / FRAME_SECONDS); i++) {
				Host.Frame(FRAME_SECONDS);
			}
		}

		IList<Transform> Items(string tag) {
			switch (tag) {
				case "Donut": return gameManager.donuts;
				case "IceCream": return gameManager.iceCreams;
				case "PropellerHat": return gameManager.powerups;
				default: return new Transform[0];
			}
		}

		/// <summary>
		/// Runs one command and gives the round's state after it, or the usage line when the
		/// command can't be run now.
		/// </summary>
		public string Run(string line) {
			var words = line.Trim().Split(' ', 2);
			var argument = words.Length > 1 ? words[1] : "";
			var pauseMenu = GameObject.FindWithTag("PauseMenu");
			var nameDialog = GameObject.FindWithTag("EnterNameDialog");
			switch (words[0]) {
				case "wait" when float.TryParse(argument, System.Globalization.CultureInfo.InvariantCulture, out float seconds):
					Wait(seconds);
					break;
				case "press" when argument == "Escape" || argument == "Activate Equipment":
					Host.Press(argument == "Escape" ? KeyCode.Escape : argument);
					Wait(FRAME_SECONDS);
					break;
				case "touch" when Items(argument).Count > 0:
					// The host's physics: the head's collider enters the item's trigger.
					Items(argument)[0].gameObject.SendMessage("OnTriggerEnter", head);
					break;
				case "collide":
					// The animation event, then the animator's update as the Collide state ends.
					dogRear.StartCollision();
					var stateInfo = new AnimatorStateInfo { fullPathHash = Animations.Dog.State_Collide, normalizedTime = 1 };
					dogHead.OnStateUpdate(dogRear.GetComponent<Animator>(), stateInfo, Animations.Dog.Layer_Base);
					break;
				case "resume" when pauseMenu:
					pauseMenu.GetComponent<PauseMenuBase>().Resume();
					break;
				case "menu" when pauseMenu:
					pauseMenu.GetComponent<PauseMenuBase>().BackToMainMenu();
					break;
				case "quit" when pauseMenu:
					pauseMenu.GetComponent<PauseMenuBase>().Quit();
					break;
				case "name" when nameDialog && argument != "":
					nameDialog.GetComponent<EnterNameDialogBase>().NameEntered(argument);
					Wait(FRAME_SECONDS);
					break;
				default:
					return USAGE;
			}
			return State();
		}

		static string Fade(GameObject gameObject) {
			return gameObject.activeSelf ? Invariant($"{gameObject.GetComponent<CanvasRenderer>().GetAlpha():0.00}") : "off";
		}

		public string State() {
			var hat = gameManager.equippedPropellerHat as PropellerHatBase;
			var results = GameObject.FindWithTag("ResultsDialog");
			var music = string.Join(",", Services.audio.musicChannels.Select(c => Invariant($"{c.volume:0.00}")));
			return Invariant($"t={Time.time:0.00} donuts={gameManager.donuts.Count} iceCreams={gameManager.iceCreams.Count} hats={gameManager.powerups.Count}")
				+ (hat ? Invariant($" equipped=hat usage={hat.usageTime:0.00}") : " equipped=none")
				+ " hud=" + (hud && hud.activeSelf ? "shown" : "hidden")
				+ " button=" + Fade(button) + " ring=" + Fade(timer) + Invariant($" fill={timer.GetComponent<Image>().fillAmount:0.00}")
				+ Invariant($" timeScale={Time.timeScale} pauseMenu={(GameObject.FindWithTag("PauseMenu") ? "up" : "none")} music={music}")
				+ " results=\"" + (results ? results.GetComponent<Text>().text : "") + "\""
				+ (GameObject.FindWithTag("EnterNameDialog") ? " nameDialog=up" : "")
				+ " level=" + Application.loadedLevelName + (Application.quitRequested ? " quit" : "");
		}
	}
}
