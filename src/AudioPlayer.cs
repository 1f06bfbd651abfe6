/*
 * Gives game code one method per sound effect and music action, looking up clips in the shared
 * Audio service's catalog and handing playback to it. Awake takes Services.audio, so that service
 * must exist before this component wakes. Music methods take an index such as MUSIC_GAMEPLAY or
 * MUSIC_SUGAR_RUSH, which must line up with the catalog's music array. The chopper sound runs as a
 * coroutine shaped by two curves, and ChopperLanding shortens it by advancing its shared clock.
 */
using UnityEngine;
using System.Collections;

namespace Cynevik {
	public class AudioPlayer : MonoBehaviour {
		public const int MUSIC_GAMEPLAY = 0;
		public const int MUSIC_SUGAR_RUSH = 1;

		public AnimationCurve chopperFlyVolume;
		public AnimationCurve chopperFlyPitch;

		private Audio audio;
		private AudioClipCatalog catalog;
		private AudioSource lastChewDonut;
		private float chopperTime;	// Only used to pass time from Start to Stop of chopper flight

		void Awake() {
			audio = Services.audio;
			catalog = audio.catalog;
		}

		public void DogExtend(float delay) {
			audio.Play(catalog.dogExtend);
		}

		public void ChewDonut() {
			StopLastAndPlay(ref lastChewDonut, catalog.chewDonut, 0.3f, false);
		}

		public void LickIceCream() {
			audio.Play(catalog.lickIceCream);
		}

		public void ChopperFly(float duration) {
			StartCoroutine(PlayChopperFly(duration));
		}

		public void ChopperLanding(float duration) {
			// The clock only moves forward: a landing duration of 3 moves it to at least 2, so a
			// flight of 3 s has about 1 s left.
			chopperTime = Mathf.Max(chopperTime, 0.66f * duration);
		}
		
		IEnumerator PlayChopperFly(float duration) {
			AudioSource src = audio.Play(catalog.chopperFly);
			chopperTime = 0;
			while (chopperTime < duration) {
				// Pitch and volume follow the curves at the flight fraction; with duration 4,
				// after 1 s both curves are read at 0.25.
				float t = (chopperTime / duration);
				src.pitch = chopperFlyPitch.Evaluate(t);
				src.volume = chopperFlyVolume.Evaluate(t);
				yield return null;
				chopperTime += Time.unscaledDeltaTime;
			}
			// Restores default pitch and volume before the source goes back to the shared pool.
			src.Stop();
			src.pitch = 1f;
			src.volume = 1f;
		}

		// ---- Menu sounds ----
		
		public void MenuStartGame() {
			audio.Play(catalog.menuStartGame);
		}

		public void MenuButtonPress() {
			audio.Play(catalog.menuButtonPress);
		}

		public void MenuBack() {
			audio.Play(catalog.menuBack);
		}

		public void DogCollision() {
			audio.Play(catalog.dogCollision);
		}

		public void ExitGame() {
			audio.Play(catalog.exitGame);
		}

		// ---- Music ----

		public void PlayMusicFromBeginningWithDefaultVolume(int musicIndex) {
			// A running crossfade would otherwise keep changing the volume set next.
			audio.StopMusicCrossfade();
			SetDefaultMusicVolume(musicIndex);
			// Stopping first makes the track restart from the beginning instead of resuming where
			// a pause left it.
			StopMusic(musicIndex);
			PlayMusic(musicIndex);
		}

		public void PlayMusic(int musicIndex) {
			audio.PlayMusic(musicIndex);
		}

		public void StopMusic(int musicIndex) {
			audio.musicChannels[musicIndex].Stop();
		}
		public void PauseMusic(int musicIndex) {
			audio.PauseMusic(musicIndex);
		}
		public void CrossfadeMusic(int musicIndex, float duration) {
			audio.CrossfadeMusic(musicIndex, duration);
		}

		public void SetMusicVolume(int musicIndex, float volume) {
			audio.musicChannels[musicIndex].volume = volume;
		}

		public void MuteAllMusic() {
			for (int i = 0; i < audio.musicChannels.Length; i++) {
				audio.musicChannels[i].volume = 0;
			}
		}

		public void SetDefaultMusicVolume(int musicIndex) {
			audio.musicChannels[musicIndex].volume = catalog.musicVolumes[musicIndex];
		}

		// ---- Internal ----

		// Used for main sounds (i.e. each plays only in response to player's action), when we only
		// want to hear the last snd in case of repeating it many times in a short period of time.
		private void StopLastAndPlay(ref AudioSource last, AudioClip sound, float volume, bool loop) {
			// The pooled source may have been reused for another clip, so it is only stopped while
			// it still holds this one.
			StopIfPlaying(last, sound);
			// last becomes null when no channel is free.
			last = audio.Play(sound, volume, loop);
		}

		private void StopIfPlaying(AudioSource src, AudioClip clip) {
			if (src != null && src.clip == clip) {
				src.Stop();
			}
		}
	}
}
