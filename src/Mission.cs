/*
 * A mission is a list of tasks worked through in order while MissionManager is in mission mode.
 * Progress passes events to the current task of the manager's current mission; NextTask advances
 * and saves the index in PlayerPrefs, and past the last task either hands over to the next mission
 * or generates one more task. Generate adds a random task of a type other than the last generated
 * one, with a count taken from the saved difficulty.
 */
using System.Collections.Generic;
using UnityEngine;

public class Mission : MonoBehaviour
{
    private GamePrefabs gamePrefabs;
    private static Mission instance;
    private TaskType prevType = TaskType.None;
    public List<Task> tasks;
    public int currentTask;

    public int winReward;
    public bool generate;
    public bool launchNext;

    /// <summary>
    /// Resolves to whichever mission MissionManager holds as current, not to this object.
    /// </summary>
    public static Mission Instance { get { return MissionManager.Instance.currentMission; } }

    /// <summary>
    /// False when there is no manager, mission mode is off or no task is left; otherwise whatever
    /// the current task's SetProgress returns.
    /// </summary>
    public static bool Progress(TaskType progressType, int count = 1)
    {
        if (MissionManager.Instance == null) return false;

        if (!MissionManager.Instance.missionMode) return false;

        if (Instance.currentTask >= Instance.tasks.Count) return false;

        return Instance.tasks[Instance.currentTask].SetProgress(progressType, count);
    }

    void Start()
    {
        if (MissionManager.Instance.missionMode)
        {
            gamePrefabs = GamePrefabs.Instance;

            if (generate)
            {
                Generate();
            }


            // Always starts from the first task; the saved progress key is written but not read
            // here.
            currentTask = 0;

            // Reached only when tasks is empty. There is a 20% chance it jumps to task 1; either
            // way tasks are then generated until the current one exists.
            if (currentTask >= tasks.Count)
            {
                if (UnityEngine.Random.value < 0.2f)
                {
                    currentTask = 1;
                    PlayerPrefs.SetInt("Mission_" + name + "_progress", 1);
                }

                while (currentTask >= tasks.Count)
                {
                    Generate();
                }
            }

            tasks[currentTask].Activate();
        }
    }

    public void Restart()
    {
        PlayerPrefs.SetInt("Mission_" + name + "_progress", 0);
    }

    private void Generate()
    {
        int difficulty = PlayerPrefs.GetInt("difficulty", 1);

        TaskType type = TaskType.None;

        // Draws until the type is neither None nor the previous one, so availableTasks needs at
        // least one such type.
        while (type == TaskType.None || type == prevType)
        {
            type = MissionManager.Instance.availableTasks.RandomItem();
        }

        // Integer square root of difficulty: 1 gives 1, 4 gives 2, 8 gives 2.
        int count = (int)Mathf.Sqrt(difficulty);

        tasks.Add(new Task(type, count));
        prevType = type;
    }

    public void NextTask() //EVENT ONLY
    {
        currentTask++;

        SetTask();
    }

    public void SetTask()
    {
        // Saved before the range check, so the stored index can be one past the last task.
        PlayerPrefs.SetInt("Mission_" + name + "_progress", currentTask);

        if (currentTask >= tasks.Count)
        {
            if (launchNext)
            {
                PlayerPrefs.SetInt("Mission_" + name + "_progress", 0);
                MissionManager.Instance.NextMission();
                return;
            }
            else
            {
                Debug.LogError("Generate new task");
                Generate();
                currentTask = tasks.Count - 1;
            }
        }

        tasks[currentTask].Activate();

        MissionManager.Instance.CheckEvent();
    }

    public void CompleteCurrentTask()
    {
        Task t = tasks[currentTask];

        if (!MissionManager.Instance.missionMode || t == null) return;

        // Reporting the full needed amount of the task's own type completes it through the usual
        // Progress path.
        Progress(t.type, t.neededProgress);
    }
}
