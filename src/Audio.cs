/*
 * Owns the game's audio on one persistent object: Awake loads the clip catalog from Resources,
 * adds four sources for effects and one looping source per catalog music clip. Each Play method
 * claims the first effect source not playing and returns it, or null when all four are busy, so
 * callers must check for null. Music is addressed by catalog index. CrossfadeMusic keeps one
 * coroutine at a time, ramping the chosen track to its catalog volume and every other track to
 * zero.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Cynevik {
	public class Audio : MonoBehaviour {
		// Tweakable settings
		private const float MUSIC_MAX_VOLUME = 0.5f;

		// Internal
		[NonSerialized] public AudioClipCatalog catalog;
		[NonSerialized] public AudioSource[] musicChannels;

		float[] musicVolumes;
		private AudioSource[] soundChannels;
		private Coroutine crossfade;

		public void Awake() {
			catalog = Resources.Load<AudioClipCatalog>("AudioCatalog");

			// Game audio object must persist across scene transitions.
			DontDestroyOnLoad(gameObject);

			// Initialize sound channels
			soundChannels = new AudioSource[4];
			for (int i = 0; i < soundChannels.Length; i++) {
				soundChannels[i] = gameObject.AddComponent<AudioSource>();
				// ignoreListenerPause keeps effects audible while AudioListener.pause is set, and
				// dopplerLevel 0 prevents pitch shifts from motion.
				soundChannels[i].ignoreListenerPause = true;
				soundChannels[i].dopplerLevel = 0;
			}

			// Initialize music channels from catalog
			musicChannels = new AudioSource[catalog.music.Length];
			for (int i = 0; i < musicChannels.Length; i++) {
				musicChannels[i] = gameObject.AddComponent<AudioSource>();
				musicChannels[i].clip = catalog.music[i];
				// Every track starts at 0.5 rather than its catalog volume; catalog volumes are
				// applied only by a crossfade or by callers.
				musicChannels[i].volume = MUSIC_MAX_VOLUME;
				musicChannels[i].loop = true;
			}

			// Keeps a reference to the catalog's array, and crossfades index it by music index, so
			// it needs an entry for every music clip.
			musicVolumes = catalog.musicVolumes;
		}

		public AudioSource Play(AudioClip sound) {
			return Play(sound, 1f, false);
		}

		public AudioSource Play(AudioClip sound, float volume, bool loop) {
			int idx = FindFreeChannelIndex();
			if (idx < 0) {
				return null;
			}
			
			AudioSource src = soundChannels[idx]; 
			src.clip = sound;
			src.loop = loop;
			src.volume = volume;
			src.pitch = 1;
			src.Play();
			
			return src;
		}

		public AudioSource PlayDelayed(AudioClip sound, float delay, float volume, bool loop) {
			int idx = FindFreeChannelIndex();
			if (idx < 0) {
				return null;
			}
			
			AudioSource src = soundChannels[idx];
			src.clip = sound;
			src.loop = loop;
			src.volume = volume;
			src.pitch = 1;
			src.PlayDelayed(delay);

			return src;
		}

		public AudioSource PlayScheduled(AudioClip sound, double time, float volume) {
			int idx = FindFreeChannelIndex();
			if (idx < 0) {
				return null;
			}
			
			AudioSource src = soundChannels[idx];
			src.clip = sound;
			src.volume = volume;	
			src.pitch = 1;
			src.loop = false;
			// time is on the audio DSP clock (AudioSettings.dspTime), unlike the delay in seconds
			// taken by PlayDelayed.
			src.PlayScheduled(time);

			return src;
		}

		public AudioSource PlayMusic(int musicIndex) {
			musicChannels[musicIndex].Play();
			return musicChannels[musicIndex];
		}

		public void PauseMusic(int musicIndex) {
			musicChannels[musicIndex].Pause();
		}

		/// <summary>
		/// An index outside the range stops every track and returns null.
		/// </summary>
		public AudioSource PlayMusicAndStopOthers(int musicIndex) {
			AudioSource audioSource = null;
			for (int i = 0; i < musicChannels.Length; i++) {
				var channel = musicChannels[i];
				if (i == musicIndex) {
					channel.Play();
					audioSource = channel;
				} else {
					channel.Stop();
				}
			}

			return audioSource;
		}

		public void CrossfadeMusic(int musicIndex, float duration) {
			// Ends any running crossfade so two coroutines never set the volumes at once.
			StopMusicCrossfade();
			crossfade = StartCoroutine(DoCrossfadeMusic(musicIndex, duration));
		}

		public void StopMusicCrossfade() {
			if (crossfade != null) {
				StopCoroutine(crossfade);
			}
		}

		IEnumerator DoCrossfadeMusic(int musicIndex, float duration) {
			// Start volumes are snapshotted so each step lerps from fixed values rather than from
			// volumes already changed.
			float[] currentVolumes = new float[musicChannels.Length];
			for (int i = 0; i < musicChannels.Length; i++) {
				currentVolumes[i] = musicChannels[i].volume;
			}

			float time = 0;
			while (time < duration) {
				for (int i = 0; i < musicChannels.Length; i++) {
					// With duration 2, a track at 0.5 fading out is at 0.25 after 1 s.
					float t = (time / duration);
					float maxVolume = musicVolumes[i];
					var channel = musicChannels[i];
					if (i == musicIndex) {
						channel.volume = Mathf.Lerp(currentVolumes[i], maxVolume, t);
					} else {
						channel.volume = Mathf.Lerp(currentVolumes[i], 0f, t);
					}
				}

				yield return null;
				// Unscaled time keeps the fade moving while Time.timeScale is 0.
				time += Time.unscaledDeltaTime;
			}

			// The loop ends before t reaches 1, so the final volumes are set exactly here.
			for (int i = 0; i < musicChannels.Length; i++) {
				var channel = musicChannels[i];
				if (i == musicIndex) {
					channel.volume = musicVolumes[i];
				} else {
					channel.volume = 0;
				}
			}
			crossfade = null;
		}

		/// <summary>
		/// Returns the lowest free index, or -1 when all four are busy.
		/// </summary>
		int FindFreeChannelIndex() {
			for(int i = 0; i < soundChannels.Length; i++) {
				if(!soundChannels[i].isPlaying) {
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Counts at call time only; a channel may be taken or freed right after.
		/// </summary>
		public int FreeChannelsCount {
			get {
				int count = 0;
				foreach (AudioSource channel in soundChannels) {
					if (!channel.isPlaying) count++;
				}
				return count;
			}
		}			
	}
}
