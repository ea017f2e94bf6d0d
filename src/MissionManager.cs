/*
 * Owns the mission levels, which are the Mission components among its children, and activates only
 * the current one. Its index is stored in PlayerPrefs under currentLevel. A switch deactivates the
 * old mission, moves the LevelEvents.OnWinLevel handler to the new one, saves the index and raises
 * CurrentMissionTaskEvent with the type of the new current task. While the player's age ability is
 * active, selecting a different age switches the mission.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;


public class MissionManager : MonoBehaviour {

    static private MissionManager instance;

    public TaskType[] availableTasks;

    public UnityAction<TaskType> CurrentMissionTaskEvent;

    public Mission currentMission;
    public int currentLevel;
    [HideInInspector]
    public Mission[] levels;

    public Text missionName;
    public Text pauseMissionName;
    public Text anountKilledText;

    public GameObject arrow;

    public bool missionMode;

    private AgeAbility ageAbility;

    private Coroutine missionInfoFadeCoroutine;

    public static MissionManager Instance {
        get {
            if (instance == null) {
                instance = FindObjectOfType<MissionManager>();
            }
            return instance;
        }
    }

    private void Awake() {
        // Mission mode comes from PlayerPrefs. Outside it, the pause label gets a fixed text and
        // SetProgress does nothing.
        missionMode = PlayerPrefs.GetInt("MissionsMode") == 1;
        if (!missionMode) {
            pauseMissionName.text = "自由娱乐";
        }
        levels = GetComponentsInChildren<Mission>();
        // The level count is saved under levelMax. The stored currentLevel is used below as an
        // index without wrapping, so it must already be valid.
        PlayerPrefs.SetInt("levelMax", levels.Length);
        currentLevel = PlayerPrefs.GetInt("currentLevel");

        for (int i = 0; i < levels.Length; i++) {
            levels[i].gameObject.SetActive(i == currentLevel);
        }
        currentMission = levels[currentLevel];

        // Only the current mission listens for level wins. Every switch removes this handler and
        // adds it again, and OnDestroy removes it.
        LevelEvents.OnWinLevel += currentMission.CompleteCurrentTask;
    }

    private void OnEnable() {
    }

    private void Start() {
        ageAbility = Player.Instance.GetAbility<AgeAbility>();
    }

    private void Update() {
        // When age is active, the selected age index doubles as the mission index (wrapped to 0
        // past the last, as SetMission does), so changing age switches the mission.
        if (ageAbility != null && ageAbility.active && currentLevel != (ageAbility.selected < levels.Length ? ageAbility.selected : 0)) {
            SetMission(ageAbility.selected, true);
        }
    }

    public void Restart() {
        if (missionMode) {
            Mission.Instance.Restart();
        }
    }

    public void Reset() {
        if (missionMode) {
            // Task 0 keeps its progress here, unlike an age-driven SetMission, which resets every
            // task.
            for (int i = 1; i < Mission.Instance.tasks.Count; i++) {
                Mission.Instance.tasks[i].ResetProgress();
            }
            Mission.Instance.currentTask = 0;
            Mission.Instance.NextTask();
        }
    }

    public void SetProgress(string _missionName, string _progress) {
        if (!missionMode) {
            return;
        }

        missionName.text = _missionName;
        pauseMissionName.text = _missionName + "\n" + _progress;

        if (missionInfoFadeCoroutine != null) {
            StopCoroutine(missionInfoFadeCoroutine);
        }
        missionInfoFadeCoroutine = StartCoroutine(MissionInfoFadeCoroutine());
    }

    IEnumerator MissionInfoFadeCoroutine() {
        Color c = Color.white;
        missionName.color = c;
        // The name stays opaque white for 3 seconds of scaled time. Its alpha then fades from 1 to
        // 0 over one real-time second, so 0.25 seconds into the fade the alpha is 0.75.
        yield return new WaitForSeconds(3);
        float startTime = Time.realtimeSinceStartup;
        while (startTime + 1 > Time.realtimeSinceStartup) {
            c.a = (startTime + 1 - Time.realtimeSinceStartup);
            missionName.color = c;
            yield return null;
        }
        c.a = 0;
        missionName.color = c;
    }

    public void NextMission() {
        // The next index comes from the saved value, not from currentLevel, and wraps after the
        // last level. For example, 4 levels with 3 saved gives 0.
        var i = PlayerPrefs.GetInt("currentLevel") + 1;
        if (i >= levels.Length) {
            i = 0;
        }

        LevelEvents.OnWinLevel -= currentMission.CompleteCurrentTask;
        currentMission.gameObject.SetActive(false);
        levels[i].gameObject.SetActive(true);
        currentMission = levels[i];
        LevelEvents.OnWinLevel += currentMission.CompleteCurrentTask;
        PlayerPrefs.SetInt("currentLevel", i);

        CheckEvent();
    }

    public void CheckEvent() {
        if (CurrentMissionTaskEvent != null) {
            // This expects currentTask to be a valid index into the current mission's tasks.
            CurrentMissionTaskEvent(currentMission.tasks[currentMission.currentTask].type);
        }
    }

    /// <summary>
    /// An index past the end wraps to 0; a negative index is not handled. Like NextMission, this
    /// moves the win-event subscription.
    /// </summary>
    public void SetMission(int index, bool isAgeChanged = false) {
        if (index >= levels.Length) {
            index = 0;
        }

        LevelEvents.OnWinLevel -= currentMission.CompleteCurrentTask;
        currentMission.gameObject.SetActive(false);
        levels[index].gameObject.SetActive(true);
        currentMission = levels[index];
        LevelEvents.OnWinLevel += currentMission.CompleteCurrentTask;
        currentLevel = index;

        // An age change resets all tasks and activates task 0 directly.
        if (isAgeChanged) {
            for (int i = 0; i < Mission.Instance.tasks.Count; i++) {
                Mission.Instance.tasks[i].ResetProgress();
            }
            Mission.Instance.currentTask = 0;
            Mission.Instance.tasks[0].Activate();
        }

        PlayerPrefs.SetInt("currentLevel", index);

        CheckEvent();
    }

    public void OnDestroy() {
        LevelEvents.OnWinLevel -= currentMission.CompleteCurrentTask;
    }
}
