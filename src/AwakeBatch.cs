/*
 * Statically batches this object's child meshes when it wakes.
 */
using UnityEngine;

public class AwakeBatch : MonoBehaviour {
	private void Awake() {
		StaticBatchingUtility.Combine(base.gameObject);
	}
}
