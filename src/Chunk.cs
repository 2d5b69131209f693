using UnityEngine;

/// <summary>
/// The debris of a destroyed vehicle: its pieces fly apart from the point of the last hit.
/// </summary>
public class Chunk : MonoBehaviour {

	public void AddImpact(Vector3 point, float force) {
		foreach (Transform piece in transform) {
			if (piece.rigidbody != null) {
				piece.rigidbody.AddForce((piece.position - point).normalized * force, ForceMode.Impulse);
			}
		}
	}
}
