using UnityEngine;

namespace Cynevik {
	/// <summary>
	/// The dog's body: where its tube ends, how high it flies, how fast and how long it is.
	/// </summary>
	public class DogTube : MonoBehaviour {
		public Vector3 tubeEndPosition;
		public Quaternion tubeEndRotation = Quaternion.identity;
		public float tubeEndFlyingHeight;
		public float speedMultiplier = 1;
		public float dogLengthMeters;
		public bool move = true;
	}
}
