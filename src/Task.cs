/*
 * A mission task that counts progress of one TaskType toward a randomly sized goal. It reports
 * "progress/needed" text to MissionManager and, on reaching the goal, pays money and tells Mission
 * to move on.
 */
using System;
using UnityEngine;

[Serializable]
public class Task
{
	public Task(TaskType _type, int _difficulty)
	{
		this.neededProgress = 1;
		this.difficulty = _difficulty;
		this.type = _type;
		switch (this.type)
		{
		case TaskType.Eat:
			// The integer Random.Range excludes its upper bound, so difficulty 5 gives a goal from
			// 1 to 4.
			this.neededProgress = UnityEngine.Random.Range(1, this.difficulty);
			this.name = "Eat " + this.neededProgress + " times";
			return;
		case TaskType.KillPeacefulAnimal:
			this.neededProgress = UnityEngine.Random.Range(1, this.difficulty);
			this.name = "Kill " + this.neededProgress + " peaceful animals";
			return;
		case TaskType.KillPredator:
			this.neededProgress = UnityEngine.Random.Range(1, this.difficulty);
			this.name = "Kill " + this.neededProgress + " predators";
			return;
		case TaskType.KillBoss:
			this.name = "Kill Boss";
			this.neededProgress = 1;
			return;
		// Unlisted types get no name and a goal of 0, which Activate raises to 1.
		default:
			this.name = string.Empty;
			this.neededProgress = 0;
			return;
		}
	}

	public bool Completed
	{
		get
		{
			return this.completed;
		}
	}

	public void ResetProgress()
	{
		this.progress = 0;
		this.completed = false;
	}

	public bool SetProgress(TaskType progressType, int count)
	{
		// Progress of another type is ignored, but the display is still refreshed.
		if (this.type == progressType)
		{
			this.progress += count;
		}
		// A goal of 0 shows empty text instead of "0/0".
		MissionManager.Instance.SetProgress(this.name, (this.neededProgress != 0) ? (this.progress + "/" + this.neededProgress) : string.Empty);
		// Reaching the goal pays 50 money once and advances the mission, also past a completed
		// task made current again; callers rely on the true return.
		if (this.progress >= this.neededProgress)
		{
			if (!this.completed)
				GameCore.GameManager.Instance.AddMoney(50);
			this.completed = true;
			Mission.Instance.NextTask();
			return true;
		}
		return false;
	}

	public Task Activate()
	{
		if (this.neededProgress < 1)
		{
			this.neededProgress = 1;
		}
		this.SpawnObjects();
		// A zero-count call with type None only pushes the starting progress text.
		this.SetProgress(TaskType.None, 0);
		return this;
	}

	private void SpawnObjects()
	{
	}

	public string name;

	private bool completed;

	public TaskType type;

	public int difficulty;

	public GameObject targetObject;

	public int neededProgress;

	[SerializeField]
	private int progress;
}
