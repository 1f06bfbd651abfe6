using UnityEngine;

namespace Cynevik {
	/// <summary>
	/// The ground is the plane through the terrain's position, tilted by its rotation.
	/// </summary>
	public class TerrainBase : MonoBehaviour {
		public float GetHeight(Vector3 point) {
			Vector3 normal = GetNormal(point);
			Vector3 offset = point - transform.position;
			return transform.position.y - (normal.x * offset.x + normal.z * offset.z) / normal.y;
		}

		public Vector3 GetNormal(Vector3 point) {
			return transform.rotation * Vector3.up;
		}
	}
}
