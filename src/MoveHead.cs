using UnityEngine;

namespace Cynevik {
	public class MoveHead : MonoBehaviour {
		public float run;
	}
}
