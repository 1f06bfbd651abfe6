// A stand-in for the Unity engine, not the engine: audio, animator, UI and events, with only what
// the game's scripts, the example and the tests call. Nothing is heard or drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	/// <summary>
	/// A blank placeholder with a name and a length in seconds.
	/// </summary>
	public class AudioClip : Object {
		public float length;
	}

	public class Sprite : Object {
	}

	public static class AudioSettings {
		public static double dspTime { get; internal set; }
	}

	/// <summary>
	/// A device's stand-in: a source plays until a clip that doesn't loop has played its length in
	/// unscaled time.
	/// </summary>
	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1;
		public float pitch = 1;
		public bool loop;
		public bool ignoreListenerPause;
		public float dopplerLevel = 1;

		internal float time;
		bool playing, paused;

		public bool isPlaying {
			get { return playing && (loop || time < clip.length); }
		}

		/// <summary>
		/// A paused source resumes where it was; any other starts from the beginning.
		/// </summary>
		public void Play() {
			PlayDelayed(paused ? -time : 0);
		}

		public void PlayDelayed(float delay) {
			time = -delay;
			playing = true;
			paused = false;
		}

		public void PlayScheduled(double time) {
			PlayDelayed((float)(time - AudioSettings.dspTime));
		}

		public void Stop() {
			time = 0;
			playing = paused = false;
		}

		public void Pause() {
			paused = playing;
			playing = false;
		}

		internal void Advance(float seconds) {
			if (playing) {
				time += seconds;
			}
		}
	}

	public class CanvasRenderer : Component {
		float alpha = 1;

		public float GetAlpha() {
			return alpha;
		}

		public void SetAlpha(float alpha) {
			this.alpha = alpha;
		}
	}

	/// <summary>
	/// Keeps the parameters it is given; the host plays no animation.
	/// </summary>
	public class Animator : Behaviour {
		readonly Dictionary<int, object> parameters = new Dictionary<int, object>();

		public static int StringToHash(string name) {
			int hash = 17;
			foreach (char c in name) {
				hash = hash * 31 + c;
			}
			return hash;
		}

		public void SetTrigger(int id) {
			parameters[id] = true;
		}

		public void SetFloat(int id, float value) {
			parameters[id] = value;
		}

		public void SetBool(int id, bool value) {
			parameters[id] = value;
		}

		public void SetInteger(int id, int value) {
			parameters[id] = value;
		}

		public float GetFloat(int id) {
			return parameters.TryGetValue(id, out var value) ? (float)value : 0;
		}

		public bool GetBool(int id) {
			return parameters.TryGetValue(id, out var value) && (bool)value;
		}

		public int GetInteger(int id) {
			return parameters.TryGetValue(id, out var value) ? (int)value : 0;
		}
	}

	/// <summary>
	/// Set by the host as the engine's animator would give it.
	/// </summary>
	public struct AnimatorStateInfo {
		public int fullPathHash;
		public float normalizedTime;
	}

	/// <summary>
	/// The host calls these as the engine's animator would.
	/// </summary>
	public class StateMachineBehaviour : ScriptableObject {
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		}

		public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		}

		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		}
	}
}

namespace UnityEngine.UI {
	public class Image : Behaviour {
		public Sprite sprite;
		public float fillAmount = 1;
	}

	public struct SpriteState {
		public Sprite pressedSprite;
	}

	public class Button : Behaviour {
		public bool interactable = true;
		public SpriteState spriteState;
	}

	public class Text : Behaviour {
		public string text = "";
	}
}

namespace UnityEngine.Events {
	public abstract class UnityEvent<T0> {
		readonly List<Action<T0>> listeners = new List<Action<T0>>();

		public void AddListener(Action<T0> call) {
			listeners.Add(call);
		}

		public void Invoke(T0 arg0) {
			foreach (var call in listeners.ToArray()) {
				call(arg0);
			}
		}
	}
}
