/*
 * Runs one gameplay scene: each frame it reads pause and equipment input and tops up the pickups
 * on the terrain, spawning at most one random item every SPAWN_DELAY seconds while fewer than
 * CONCURRENT_ITEMS are out. SpawnFood files each new item into a per-tag list, and
 * NotifyItemEquipped and NotifyItemDestroyed take items out again, so the counts used for spawning
 * stay current. The equipped hat is shared state that gates hat spawns, activation and the item
 * events. Pause, Resume and DoPostCollision switch Time.timeScale, tube movement and music; a
 * collision ends with an optional name dialog and then the results dialog.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace Cynevik
{
	public class GameManager : MonoBehaviour
	{
		public const int CONCURRENT_ITEMS = 3;
		public const float SPAWN_DELAY = 0.2f;

		[Serializable]
		public class ItemEvent : UnityEngine.Events.UnityEvent<ItemBase> {}

		public ItemEvent itemEquipped;
		public ItemEvent itemActivated;
		public ItemEvent itemDestroyed;

		public Transform pauseMenu;
		public Transform resultsDialogPrefab;
		public Transform enterNameDialogPrefab;
		public Rect levelBounds;
		public Rect foodSpawnBounds;
		public GameObject[] itemPrefabs;
		public GameObject donutPrefab;
		public GameObject iceCreamPrefab;
		/// <summary>
		/// Holds only the donut and ice cream lists, built in Awake; powerups is not part of it.
		/// </summary>
		public IList<Transform>[] items;

		public IList<Transform> donuts = new List<Transform>();
		public IList<Transform> iceCreams = new List<Transform>();
		public IList<Transform> powerups = new List<Transform> ();

		private GameObject _player;
		private AudioPlayer _audioPlayer;
		private EquipmentBase _equippedPropellerHat;
		/// <summary>
		/// Seconds left before the next spawn may happen; spawning needs exactly zero, which the
		/// Mathf.Max clamp in SpawnFoodIfThereIsNotEnough makes reachable.
		/// </summary>
		private float spawnDelay=0.1f;
		private TerrainBase terrain;
		private DogTube dogTube;

		public GameObject player{
			get { return _player; }
		}
		
		public AudioPlayer audioPlayer{
			get { return _audioPlayer; }
		}

		public EquipmentBase equippedPropellerHat{
			get { return _equippedPropellerHat; }
		}

		/// <summary>
		/// Searches by tag on every access instead of caching, so it needs exactly one object
		/// tagged GameManager in the scene.
		/// </summary>
		public static GameManager instance {
			get {
				return GameObject.FindWithTag ("GameManager").GetComponent<GameManager>();
			}
		}

		void Awake(){
			// Stores the same list objects as donuts and iceCreams, so later Add and Remove calls
			// on those fields also show through items.
			items = new IList<Transform>[2] { donuts, iceCreams };
		}

		void Start ()
		{
			// Time.timeScale is global and survives scene loads, so a scene loaded after Pause or
			// DoPostCollision would otherwise start frozen.
			Time.timeScale = 1;
			_player = GameObject.FindWithTag("Player");
			_audioPlayer = GetComponent<AudioPlayer>();
			terrain = GameObject.FindWithTag ("Terrain").GetComponent<TerrainBase> ();
			dogTube = GameObject.FindWithTag ("DogTube").GetComponent<DogTube> ();

			audioPlayer.MuteAllMusic ();
			audioPlayer.PlayMusicFromBeginningWithDefaultVolume (AudioPlayer.MUSIC_GAMEPLAY);
		}

		void Update ()
		{
			if(Input.GetKeyDown(KeyCode.Escape)){
				Pause();
			}

			if(Input.GetButtonDown("Activate Equipment"/*Defined in Edit->ProjectSettings->Input*/)){
				ActivateEquipment();
			}

			SpawnFoodIfThereIsNotEnough ();
		}
		
		/// <summary>
		/// Draws up to 10 times, so that only one ice cream is out and a hat is offered only when
		/// none is equipped or lying around. When the 10th draw is rejected too, a donut is returned.
		/// </summary>
		private GameObject GetRandomFood(){
			bool accepted = false;
			GameObject food;
			int cnt = 0;
			do {
				int index = UnityEngine.Random.Range(0, itemPrefabs.Length);
				food = itemPrefabs [index];
				if(food.CompareTag("IceCream")){
					accepted = (iceCreams.Count == 0);
				}else if(food.CompareTag("PropellerHat")){
					accepted = (_equippedPropellerHat == null) && (powerups.Count == 0);
				}else{
					accepted = true;
				}
				cnt++;
				// For example, with an ice cream already out and a hat equipped, ten draws of
				// those prefabs are all rejected and the tenth falls back to the donut.
				if(cnt>=10 && accepted==false){
					food = donutPrefab;
					break;
				}
			} while(accepted==false);
			return food;
		}

		public void SpawnFoodIfThereIsNotEnough ()
		{
			// Example: with two items out and the delay at zero, one spawns and the delay becomes
			// 0.2; it then loses deltaTime each frame until it is clamped back to zero.
			if (donuts.Count + iceCreams.Count + powerups.Count<CONCURRENT_ITEMS && spawnDelay == 0) {
				SpawnFood ();
				spawnDelay = SPAWN_DELAY;
			} else {
				spawnDelay = Mathf.Max(0, spawnDelay - Time.deltaTime);
			}
		}

		public void SpawnFood(){
			SpawnFood(GetRandomFood(), 20);
		}

		public void SpawnFood (GameObject foodPrefab, float lifetime)
		{
			// The Rect's y range is used as world z, because spawns lie on the XZ plane.
			float x = UnityEngine.Random.Range (foodSpawnBounds.xMin, foodSpawnBounds.xMax);
			float z = UnityEngine.Random.Range (foodSpawnBounds.yMin, foodSpawnBounds.yMax);
			float height = terrain.GetHeight (new Vector3(x, 0, z));

			float spinAngle = UnityEngine.Random.Range(0, 360);

			Vector3 position = new Vector3 (x, height, z);
			Vector3 terrainNormal = terrain.GetNormal (position); // World space normal of the terrain at the position where food is going to be spawned.
			Vector3 upDirection = foodPrefab.GetComponent<ItemBase> ().upDirection;
			Quaternion spin = Quaternion.AngleAxis (spinAngle, upDirection);
			// tilt*spin first spins the item about its own up axis, then turns that axis onto the
			// terrain normal.
			Quaternion tilt = Quaternion.FromToRotation (upDirection, terrainNormal);
			GameObject food = (GameObject)Instantiate (foodPrefab);

			ItemBase item = food.GetComponent<ItemBase> ();
			item.Init (this, position, tilt*spin, lifetime);

			// Items with any other tag go in no list, so they never count toward CONCURRENT_ITEMS.
			if(item.CompareTag("Donut")){
				donuts.Add(item.transform);
			}else if(item.CompareTag("IceCream")){
				iceCreams.Add (item.transform);
			}else if(item.CompareTag("PropellerHat")){
				powerups.Add (item.transform);
			}
		}

		public void NotifyItemDestroyed(Transform item){
			if (item.CompareTag ("Donut"))
			{
				donuts.Remove(item);
			} else if (item.CompareTag ("IceCream"))
			{
				iceCreams.Remove(item);
			} else if (item.CompareTag ("PropellerHat"))
			{
				powerups.Remove(item);
				ItemBase hat = item.GetComponent<ItemBase>();
				// An unequipped hat only leaves the list; itemDestroyed fires only for the
				// equipped one, which is also cleared.
				if(hat==_equippedPropellerHat){
					_equippedPropellerHat = null;
					itemDestroyed.Invoke (hat);
				}
			}
		}

		public void Pause(){
			// FindWithTag returns null when nothing matches, so a second Escape press while a menu
			// exists does nothing.
			if(GameObject.FindWithTag("PauseMenu")==false){
				dogTube.move = false;
				Time.timeScale = 0;
				Instantiate(pauseMenu);
			}
		}
		
		public void Resume(){
			dogTube.move = true;
			Time.timeScale = 1;
		}

		public void Quit(){
			Application.Quit ();
		}

		public void BackToMainMenu(){
			StopMusic();
			Services.scenes.LoadMainMenu();
		}

		void OnDrawGizmos(){
			DrawBounds (foodSpawnBounds, Color.yellow);
			DrawBounds (levelBounds, Color.red);
		}

		/// <summary>
		/// Draws the rectangle's outline on the y = 0 plane and restores the previous Gizmos colour
		/// afterwards.
		/// </summary>
		public static void DrawBounds(Rect r, Color c){
			Vector3 LT = new Vector3(r.xMin, 0, r.yMin);
			Vector3 RT = new Vector3(r.xMax, 0, r.yMin);
			Vector3 LB = new Vector3(r.xMin, 0, r.yMax);
			Vector3 RB = new Vector3(r.xMax, 0, r.yMax);
			Color oldcol = Gizmos.color;
			Gizmos.color = c;
			Gizmos.DrawLine(LT, RT);
			Gizmos.DrawLine(LB, RB);
			Gizmos.DrawLine(LT, LB);
			Gizmos.DrawLine(RT, RB);
			Gizmos.color = oldcol;
		}

		public void DoPostCollision(){
			StopMusic ();
			Time.timeScale = 0;
			SetHUDVisible(false);
			StartCoroutine(DoPostCollisionCoroutine());
		}

		/// <summary>
		/// Runs while timeScale is 0; yield return null still resumes every frame, and the loop
		/// ends once Unity destroys the name dialog.
		/// </summary>
		IEnumerator DoPostCollisionCoroutine(){
			var name = Services.preferences.playerName;
			if(name==null || name.Trim()==string.Empty){
				var enterNameDialog = (Transform)Instantiate(enterNameDialogPrefab);
				while(enterNameDialog!=null){
					yield return null;
				}
			}

			var resultsDialog = (Transform)Instantiate (resultsDialogPrefab);
			var resultsBase = resultsDialog.GetComponent<ResultsDialogBase>();
			resultsBase.Initialize(dogTube.dogLengthMeters);
		}

		static void GoToMainMenuOrQuit(){
			Application.LoadLevel ("MainMenu");
		}

		void SetHUDVisible (bool visible)
		{
			var hud = GameObject.FindWithTag ("HUD");
			hud.SetActive(visible);
		}
		
		private void StopMusic(){
			audioPlayer.CrossfadeMusic (-1, 2);
		}
		
		public void NotifyItemEquipped(EquipmentBase item){
			if (item.CompareTag ("PropellerHat"))
			{
				_equippedPropellerHat = item;
				// Frees the item's slot so spawning can refill it, while GetRandomFood still
				// blocks new hats as long as one is equipped.
				powerups.Remove (item.transform);
				itemEquipped.Invoke (item);
			}
		}
		
		public void NotifyItemActivated(){
			if (_equippedPropellerHat != null) {
				itemActivated.Invoke (_equippedPropellerHat);
			}
		}

		public void ActivateEquipment(){
			if (equippedPropellerHat != null) {
				equippedPropellerHat.Activate ();
			}
		}

		/// <summary>
		/// Returns the same value as equippedPropellerHat; the hat is the only equipment this class
		/// keeps.
		/// </summary>
		public ItemBase equippedItem {
			get {
				if (equippedPropellerHat != null) {
					return equippedPropellerHat;
				} else {
					return null;
				}
			}
		}
	}
}
