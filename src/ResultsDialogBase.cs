using UnityEngine;
using UnityEngine.UI;

namespace Cynevik {
	public class ResultsDialogBase : MonoBehaviour {
		public void Initialize(float meters) {
			GetComponent<Text>().text = meters.ToString("0.0") + " m";
		}
	}
}
