using UnityEngine;

namespace Cynevik {
	public class Grounder : MonoBehaviour {
		public float heightOffset;
	}
}
