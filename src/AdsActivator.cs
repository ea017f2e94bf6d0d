/*
 * Turns on every non-null object in the ads array when this component wakes.
 */
using UnityEngine;

public class AdsActivator : MonoBehaviour {
	private void Awake() {
		for (int i = 0; i < this.ads.Length; i++) {
			if (this.ads[i] != null) {
				this.ads[i].SetActive(true);
			}
		}
	}

	public bool destroy;
	public GameObject[] ads;
}
