/*
 * Drives animation by name through a Mecanim Animator if a child has one, and otherwise through a
 * legacy Animation playing CharacterAction entries. SetBool and SetTrigger pass straight to the
 * Animator. Without one, they look up the action, cross-fade or queue its clip and fire its
 * events. Update then keeps currentAction in step with whichever action's clip is actually
 * playing.
 */
using UnityEngine;

public class AnimationsHelper : MonoBehaviour {
	private void Awake() {
		this.animator = base.GetComponentInChildren<Animator>();
		this.animation = base.GetComponentInChildren<Animation>();
		// The Animator takes precedence, so target points at the Animator's object when both
		// exist.
		if (this.animator != null) {
			this.target = this.animator.gameObject;
		} else if (this.animation != null) {
			this.target = this.animation.gameObject;
		}
	}

	private void Update() {
		// Only for legacy playback: once the current clip stops, the first action whose clip is
		// playing becomes current, which picks up queued clips.
		if (this.animator == null && !this.animation.IsPlaying(this.currentAction.animationName)) {
			foreach (CharacterAction characterAction in this.actions) {
				if (this.animation.IsPlaying(characterAction.animationName)) {
					this.currentAction = characterAction;
					break;
				}
			}
		}
	}

	public void SetBool(string _name, bool value) {
		if (this.animator != null) {
			this.animator.SetBool(_name, value);
		} else {
			this.ApplyAction(_name);
		}
	}

	public void SetTrigger(string _name) {
		if (this.animator != null) {
			this.animator.SetTrigger(_name);
		} else {
			this.ApplyAction(_name);
		}
	}

	/// <summary>
	/// Only the first action with a matching name is used, and its events fire even when its clip
	/// was only queued.
	/// </summary>
	private void ApplyAction(string _name) {
		for (int i = 0; i < this.actions.Length; i++) {
			if (this.actions[i].name == _name) {
				if (this.PlayAnimation(this.actions[i])) {
					this.currentAction = this.actions[i];
				}
				this.actions[i].Act();
				break;
			}
		}
	}

	private bool PlayAnimation(CharacterAction action) {
		foreach (CharacterAction.AnimationEvent animationEvent in action.events) {
			if (animationEvent.go == null) {
				// Events with no object fall back to the object holding the Animation, so Act can
				// broadcast to them.
				animationEvent.go = this.animation.gameObject;
			}
		}
		// An interrupting action cross-fades at once unless the current action must finish.
		// Otherwise it is queued and currentAction stays unchanged.
		if (action.interrupt && !this.currentAction.mustEnd) {
			this.animation[action.animationName].speed = action.speed;
			this.animation.CrossFade(action.animationName, action.blendTime);
		} else {
			this.animation.CrossFadeQueued(action.animationName, action.blendTime);
			return false;
		}
		return true;
	}

	public Animator animator;
	public Animation animation;
	public GameObject target;
	public CharacterAction[] actions;
	public CharacterAction currentAction;
}
