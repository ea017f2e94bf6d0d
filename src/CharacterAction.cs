using System;
using UnityEngine;

[Serializable]
public class CharacterAction {
	public void Act() {
		foreach (CharacterAction.AnimationEvent animationEvent in this.events) {
			// A null go throws here; ApplyAction has PlayAnimation fill nulls in before Act runs.
			animationEvent.go.BroadcastMessage(animationEvent.functionName);
		}
	}

	public string name;
	public string animationName;
	public bool interrupt;
	public bool mustEnd;
	public float speed = 1f;
	public float blendTime;
	public CharacterAction.AnimationEvent[] events;

	[Serializable]
	public class AnimationEvent {
		public GameObject go;
		public string functionName;
		/// <summary>
		/// Delay is not read here.
		/// </summary>
		public float delay;
	}
}
