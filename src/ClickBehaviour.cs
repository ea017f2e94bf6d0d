/*
 * Broadcasts clickFunction, "Click" by default, to clickObject and its children when PerformClick
 * is called.
 */
using UnityEngine;

public class ClickBehaviour : MonoBehaviour {
	private void Start() {
	}

	public void PerformClick() {
		this.clickObject.BroadcastMessage(this.clickFunction);
	}

	private void Update() {
	}

	public GameObject clickObject;
	public string clickFunction = "Click";
}
