/*
 * Drives the game end to end under xUnit, with each test building its own GameScene, advancing
 * time through scene.Wait and sending text commands through scene.Run. Assertions read state from
 * the GameManager, the audio hub reached through Services, and UI objects found by tag, checking
 * timing, volumes, visibility and destruction. Spawn and EquipHat are shared helpers: EquipHat
 * builds on Spawn and then triggers pickup by message instead of by physics. The assembly
 * attribute runs the tests one at a time because they all touch process-wide state such as
 * Time.timeScale, Services and the loaded level.
 */
using System.Collections.Generic;
using System.Linq;
using Cynevik;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One test a job of the project, each on a fresh Game scene built by the example.
public class GameTests {
	/// <summary>
	/// xUnit creates a new instance of the class for every test, so this initializer gives each
	/// test a freshly built scene.
	/// </summary>
	readonly GameScene scene = GameScene.Build();
	GameManager gm => scene.gameManager;
	/// <summary>
	/// Channel 0 carries the gameplay track, and channel 1 is expected to be silent when a round
	/// starts and is the channel the crossfade targets.
	/// </summary>
	AudioSource[] music => Services.audio.musicChannels;

	/// <summary>
	/// Relies on SpawnFood appending the new item to the list that matches the prefab, because the
	/// last entry is returned. Passing the wrong list would return an unrelated item.
	/// </summary>
	Transform Spawn(GameObject prefab, IList<Transform> list, float lifetime = 20) {
		gm.SpawnFood(prefab, lifetime);
		return list.Last();
	}

	PropellerHatBase EquipHat(float lifetime = 20) {
		var hat = Spawn(gm.itemPrefabs[2], gm.powerups, lifetime).GetComponent<PropellerHatBase>();
		// Equips without physics by sending OnTriggerEnter directly, with the scene's head as the
		// argument.
		hat.gameObject.SendMessage("OnTriggerEnter", scene.head);
		return hat;
	}

	[Fact]
	public void ARoundStartsWithTheGameplayMusicAtItsCatalogVolume() {
		Assert.Equal(1, Time.timeScale);
		Assert.True(music[0].isPlaying);
		Assert.Equal(Services.audio.catalog.musicVolumes[0], music[0].volume);
		Assert.Equal(0, music[1].volume);
	}

	[Fact]
	public void FoodKeepsComingOnTheTerrainAndExpires() {
		scene.Wait(1);
		// One second into a round, exactly three items exist across the three lists together.
		Assert.Equal(3, gm.donuts.Count + gm.iceCreams.Count + gm.powerups.Count);
		var terrain = GameObject.FindWithTag("Terrain").GetComponent<TerrainBase>();
		var first = gm.donuts.Concat(gm.iceCreams).Concat(gm.powerups).ToArray();
		foreach (var item in first) {
			Assert.InRange(item.position.x, -20, 20);
			Assert.InRange(item.position.z, -20, 20);
			Assert.Equal(terrain.GetHeight(item.position), item.position.y, 3);
			// A dot product above 0.9999 between the terrain normal and the item's up axis allows
			// only about 0.8 degrees of tilt.
			Assert.True(Vector3.Dot(terrain.GetNormal(item.position), item.rotation * Vector3.up) > 0.9999f);
		}
		scene.Wait(20.6f);
		// Unity's bool conversion is false for a destroyed object, so this checks that every item
		// in the first batch has been destroyed by 21.6 s.
		Assert.All(first, item => Assert.False(item));
		Assert.Empty(first.Intersect(gm.donuts.Concat(gm.iceCreams).Concat(gm.powerups)));
		// After 300 forced spawns, ice creams and powerups each stay at one or fewer, while donuts
		// have no such cap in this test.
		for (int i = 0; i < 300; i++) {
			gm.SpawnFood();
		}
		Assert.InRange(gm.iceCreams.Count, 0, 1);
		Assert.InRange(gm.powerups.Count, 0, 1);
	}

	[Fact]
	public void TouchedFoodIsEatenAndATouchedHatIsEquipped() {
		var donut = Spawn(gm.donutPrefab, gm.donuts);
		scene.Run("touch Donut");
		scene.Wait(1);
		Assert.False(donut);
		Assert.DoesNotContain(donut, gm.donuts);
		var hat = EquipHat();
		scene.Wait(0.5f);
		// Pickup moves the hat out of the powerups list into equippedPropellerHat, and by 0.5 s
		// the button has faded fully in.
		Assert.Same(hat, gm.equippedPropellerHat);
		Assert.DoesNotContain(hat.transform, gm.powerups);
		Assert.Equal(1, scene.button.GetComponent<CanvasRenderer>().GetAlpha());
		Assert.True(scene.timer.activeSelf);
	}

	[Fact]
	public void TheHatFliesUntilItsTimeRunsOut() {
		var hat = EquipHat();
		ItemBase destroyed = null;
		gm.itemDestroyed.AddListener(item => destroyed = item);
		scene.Run("press Activate Equipment");
		// Activating the hat takes one of the four pooled channels, leaving three free.
		Assert.Equal(3, Services.audio.FreeChannelsCount);
		scene.Wait(2);
		// A fill of 0.6 after 2 s matches a linear drain over 5 s (1 - 2/5). By 5.7 s the hat is
		// destroyed and itemDestroyed reports it.
		Assert.Equal(0.6f, scene.timer.GetComponent<Image>().fillAmount, 1);
		scene.Wait(3.7f);
		Assert.Same(hat, destroyed);
		Assert.False(hat);
		Assert.Null(gm.equippedPropellerHat);
		Assert.False(scene.button.activeSelf || scene.timer.activeSelf);
	}

	[Fact]
	public void EscapePausesOnceAndTheMenuResumesQuitsOrGoesBack() {
		var tube = GameObject.FindWithTag("DogTube").GetComponent<DogTube>();
		scene.Run("press Escape");
		// A second Escape must not unpause, so Escape only ever pauses and resuming goes through
		// the menu.
		scene.Run("press Escape");
		Assert.Equal(0, Time.timeScale);
		Assert.False(tube.move);
		scene.Run("resume");
		Assert.False(GameObject.FindWithTag("PauseMenu"));
		Assert.Equal(1, Time.timeScale);
		Assert.True(tube.move);
		scene.Run("press Escape");
		Assert.True(GameObject.FindWithTag("PauseMenu"));
		scene.Run("quit");
		Assert.True(Application.quitRequested);
		// The hub is captured before the level change so the test can check that the same instance
		// survives it.
		var audio = Services.audio;
		scene.Run("menu");
		scene.Wait(2);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.False(gm);
		Assert.True(audio && Services.audio == audio);
		// Two seconds after returning to the menu, the gameplay music has faded to zero.
		Assert.Equal(0, music[0].volume, 3);
	}

	[Fact]
	public void ACollisionAsksForANameOnceThenShowsTheDogsLength() {
		// A collision pauses the game, hides the HUD and asks for a name before any results are
		// shown.
		scene.Run("collide");
		Assert.Equal(0, Time.timeScale);
		Assert.False(scene.hud.activeSelf);
		Assert.True(GameObject.FindWithTag("EnterNameDialog"));
		Assert.False(GameObject.FindWithTag("ResultsDialog"));
		scene.Run("name Rex");
		Assert.Equal("2.5 m", GameObject.FindWithTag("ResultsDialog").GetComponent<Text>().text);
		scene.Wait(2);
		Assert.Equal(0, music[0].volume, 3);
		// A second scene is built in the same test, and the name is stored before colliding so
		// that the name dialog is skipped.
		var again = GameScene.Build();
		Services.preferences.playerName = "Rex";
		again.Run("collide");
		Assert.False(GameObject.FindWithTag("EnterNameDialog"));
		Assert.True(GameObject.FindWithTag("ResultsDialog"));
	}

	[Fact]
	public void TheRearFollowsTheTubeAndTheHead() {
		var tube = GameObject.FindWithTag("DogTube").GetComponent<DogTube>();
		var animator = scene.dogRear.GetComponent<Animator>();
		GameObject.FindWithTag("Player").GetComponent<MoveHead>().run = 1;
		// A height of 0.6 sets Fly and 0.5 clears it, so the cut-off lies between them.
		tube.tubeEndFlyingHeight = 0.6f;
		tube.speedMultiplier = 2;
		tube.tubeEndPosition = new Vector3(1, 2, 3);
		// A single frame is enough for the rear to copy run, speed, height offset and the tube
		// end's z.
		scene.Wait(GameScene.FRAME_SECONDS);
		Assert.True(animator.GetBool(Animations.Dog.Param_Fly));
		Assert.Equal(1, animator.GetFloat(Animations.Dog.Param_Run));
		Assert.Equal(2, animator.GetFloat(Animations.Dog.Param_Speed));
		Assert.Equal(0.6f, scene.dogRear.GetComponent<Grounder>().heightOffset);
		Assert.Equal(3, scene.dogRear.transform.position.z);
		tube.tubeEndFlyingHeight = 0.5f;
		scene.Wait(GameScene.FRAME_SECONDS);
		Assert.False(animator.GetBool(Animations.Dog.Param_Fly));
		scene.dogRear.StartRearKick();
		Assert.True(animator.GetBool(Animations.Dog.Trigger_Extend));
		scene.dogRear.PlayExtensionSound();
		Assert.Equal(3, Services.audio.FreeChannelsCount);
	}

	[Fact]
	public void TheHubPoolsFourChannelsFadesInUnscaledTimeAndOutlivesLoads() {
		var audio = Services.audio;
		var clip = audio.catalog.chewDonut;
		// The pool holds four channels: four plays succeed, and a fifth returns null instead of
		// taking a busy channel.
		for (int i = 0; i < 4; i++) {
			Assert.NotNull(audio.Play(clip));
		}
		Assert.Null(audio.Play(clip));
		scene.Wait(0.5f);
		audio.PlayDelayed(clip, 1, 1, false);
		audio.PlayScheduled(clip, AudioSettings.dspTime + 1, 1);
		// Delayed and scheduled plays reserve their channels at once, and both channels are
		// released again within 1.5 s.
		Assert.Equal(2, audio.FreeChannelsCount);
		scene.Wait(1.5f);
		Assert.Equal(4, audio.FreeChannelsCount);
		// With timeScale at 0, fades still advance, which shows that they run on unscaled time.
		Time.timeScale = 0;
		audio.CrossfadeMusic(1, 1);
		scene.Wait(0.5f);
		Assert.Equal(0.15f, music[1].volume, 2);
		audio.StopMusicCrossfade();
		scene.Wait(1);
		Assert.Equal(0.2f, music[0].volume, 2);
		// Loading a level keeps the same hub alive.
		Application.LoadLevel("MainMenu");
		Assert.True(audio && Services.audio == audio);
		audio.PlayMusicAndStopOthers(1);
		Assert.True(music[1].isPlaying && !music[0].isPlaying);
	}

	[Fact]
	public void OnlyTheLatestChewIsHeardAndTheChopperFollowsItsCurves() {
		var player = gm.audioPlayer;
		var audio = Services.audio;
		player.ChewDonut();
		player.ChewDonut();
		// A second chew replaces the first rather than stacking, so only one channel is in use.
		Assert.Equal(3, audio.FreeChannelsCount);
		player.ChopperFly(3);
		var chopper = audio.GetComponents<AudioSource>().Single(s => s.isPlaying && s.clip == audio.catalog.chopperFly);
		scene.Wait(0.5f);
		// The chopper's pitch and volume are sampled from their curves at elapsed time over
		// duration, here 0.5/3.
		Assert.Equal(player.chopperFlyPitch.Evaluate(0.5f / 3), chopper.pitch, 3);
		Assert.Equal(player.chopperFlyVolume.Evaluate(0.5f / 3), chopper.volume, 3);
		player.ChopperLanding(3);
		scene.Wait(GameScene.FRAME_SECONDS);
		// Right after landing, the volume reads the curve at 2/3 instead of near 0.5/3, and the
		// sound stops within 1.1 s.
		Assert.Equal(player.chopperFlyVolume.Evaluate(2f / 3), chopper.volume, 2);
		scene.Wait(1.1f);
		Assert.False(chopper.isPlaying);
		player.PauseMusic(0);
		player.SetMusicVolume(0, 0.1f);
		// Restarting music restores the catalog volume, which overrides the 0.1 set just before.
		player.PlayMusicFromBeginningWithDefaultVolume(0);
		Assert.True(music[0].isPlaying);
		Assert.Equal(audio.catalog.musicVolumes[0], music[0].volume);
	}

	[Fact]
	public void TheEnablerFadesAlongItsCurveAndStartsHiddenOnlyWhenAsked() {
		var shown = new GameObject("Shown");
		var button = shown.AddComponent<Button>();
		var enabler = shown.AddComponent<AnimatedEnabler>();
		enabler.duration = 1;
		var hidden = new GameObject("Hidden");
		hidden.AddComponent<AnimatedEnabler>().disableOnStart = true;
		var early = new GameObject("Early");
		var earlyEnabler = early.AddComponent<AnimatedEnabler>();
		earlyEnabler.disableOnStart = true;
		// Enabling before the first frame means that disableOnStart does not hide this object.
		earlyEnabler.EnableObject();
		scene.Wait(GameScene.FRAME_SECONDS);
		Assert.True(shown.activeSelf);
		Assert.False(hidden.activeSelf);
		Assert.True(early.activeSelf);
		enabler.EnableObject();
		scene.Wait(0.5f);
		// Halfway through the 1 s duration, the alpha is 0.5.
		Assert.Equal(0.5f, shown.GetComponent<CanvasRenderer>().GetAlpha(), 2);
		Assert.True(button.interactable);
		enabler.DisableObject();
		// Interactivity is dropped immediately, while deactivation waits for the fade to finish.
		Assert.False(button.interactable);
		scene.Wait(1.1f);
		Assert.False(shown.activeSelf);
	}

	[Fact]
	public void TheEquipmentButtonShowsForAHatSwapsOnTakeOffAndHidesWhenPressedAgain() {
		var controller = scene.button.GetComponent<ActivateEquipmentButtonController>();
		var image = scene.button.GetComponent<Image>();
		// Equipping a donut does not show the button.
		controller.NotifyItemEquipped(gm.donutPrefab.GetComponent<ItemBase>());
		Assert.False(scene.button.activeSelf);
		EquipHat();
		Assert.Same(controller.propellerHatUp, image.sprite);
		scene.Run("press Activate Equipment");
		Assert.Same(controller.propellerHatDown, image.sprite);
		Assert.Same(controller.propellerHatDownPressed, scene.button.GetComponent<Button>().spriteState.pressedSprite);
		scene.Wait(1);
		Assert.Equal(0.8f, scene.timer.GetComponent<Image>().fillAmount, 1);
		// Pressing during flight ends it early, hiding the button and timer and clearing the hat.
		scene.Run("press Activate Equipment");
		scene.Wait(1);
		Assert.False(scene.button.activeSelf || scene.timer.activeSelf);
		Assert.Null(gm.equippedPropellerHat);
	}

	[Fact]
	public void TheAnnouncerAnimatesOnceAndPicksEveryIndexBelowItsCount() {
		var gameObject = new GameObject("Announcer") { tag = "Announcer" };
		var image = gameObject.AddComponent<Image>();
		var announcer = gameObject.AddComponent<Announcer>();
		// The Animator is read straight after Announcer is added, with no AddComponent<Animator>
		// call.
		var animator = gameObject.GetComponent<Animator>();
		announcer.animationCount = 3;
		scene.Wait(GameScene.FRAME_SECONDS);
		announcer.Display(new Sprite());
		// Display sets the trigger on the next frame, not at once, and once the trigger is cleared
		// it is not set again.
		Assert.False(animator.GetBool(Animations.Announcer.Trigger_Animate));
		scene.Wait(GameScene.FRAME_SECONDS);
		Assert.True(animator.GetBool(Animations.Announcer.Trigger_Animate));
		animator.SetBool(Animations.Announcer.Trigger_Animate, false);
		scene.Wait(GameScene.FRAME_SECONDS);
		Assert.False(animator.GetBool(Animations.Announcer.Trigger_Animate));
		var behaviour = ScriptableObject.CreateInstance<AnnouncerBehaviour>();
		behaviour.OnStateEnter(animator, default, 0);
		Assert.False(image.enabled);
		var indexes = new HashSet<int>();
		for (int i = 0; i < 100; i++) {
			// Each state exit re-enables the image and picks an index, and 100 exits must produce
			// exactly the indexes 0, 1 and 2.
			behaviour.OnStateExit(animator, default, 0);
			indexes.Add(animator.GetInteger(Animations.Announcer.Param_AnimationIndex));
		}
		Assert.True(image.enabled);
		Assert.Equal(new[] { 0, 1, 2 }, indexes.OrderBy(i => i));
	}

	[Fact]
	public void ItemsShrinkAwayAtTheirEndAndAnAbortedDestroyerNeverStarts() {
		var donut = Spawn(gm.donutPrefab, gm.donuts);
		scene.Run("touch Donut");
		scene.Wait(0.25f);
		Assert.Contains(donut, gm.donuts);
		// A quarter second after the touch, the donut is still listed and part way through
		// shrinking.
		Assert.InRange(donut.localScale.x, 0.1f, 0.9f);
		var hat = EquipHat(1);
		var lyingHat = Spawn(gm.itemPrefabs[2], gm.powerups, 1);
		// Both hats get a 1 s lifetime, but only the lying one expires, and its expiry must not
		// raise itemDestroyed.
		gm.itemDestroyed.AddListener(item => Assert.Fail("only the equipped hat raises itemDestroyed"));
		scene.Wait(2);
		Assert.False(donut);
		Assert.False(lyingHat);
		Assert.True(hat);
		var destroyer = new GameObject("Destroyer").AddComponent<ShrinkDestroyer>();
		// StartDestroying returns a value only on its first call, and after AbortDestroying it
		// never returns one.
		Assert.NotNull(destroyer.StartDestroying());
		Assert.Null(destroyer.StartDestroying());
		destroyer = new GameObject("Aborted").AddComponent<ShrinkDestroyer>();
		destroyer.AbortDestroying();
		Assert.Null(destroyer.StartDestroying());
	}

	[Fact]
	public void CreditsGoBackToTheMainMenuAndComingSoonRemovesItself() {
		new GameObject("Credits").AddComponent<CreditsBase>().BackToMainMenu();
		// The level switch happens at once, with no wait between the call and this check.
		Assert.Equal("MainMenu", Application.loadedLevelName);
		var comingSoon = new GameObject("ComingSoon");
		comingSoon.AddComponent<ComingSoonBase>().Destroy();
		// Destroy removes its own GameObject at once, with no wait before this check.
		Assert.False(comingSoon);
	}
}
