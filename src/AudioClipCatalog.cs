/*
 * Asset listing the clips the audio code plays: named sound effects, music tracks by index, and in
 * musicVolumes each track's target volume at the same index.
 */
using UnityEngine;

namespace Cynevik {
	public class AudioClipCatalog : ScriptableObject {
		public AudioClip chewDonut;
		public AudioClip chopperFly;
		public AudioClip dogCollision;
		public AudioClip dogExtend;
		public AudioClip pant;
		public AudioClip pant2;
		public AudioClip pant3;
		public AudioClip lickIceCream;
		public AudioClip openGate;
		public AudioClip menuStartGame;
		public AudioClip menuBack;
		public AudioClip menuButtonPress;
		public AudioClip exitGame;
		public AudioClip[] music;
		public float[] musicVolumes;
	}
}
