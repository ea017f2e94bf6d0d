/*
 * Runs a scene's game flow. It keeps the current GameState and shows the panel objects and camera
 * that match it, and it pauses play by setting Time.timeScale to 0. It mirrors the money balance
 * between PlayerPrefs "scores", the scores field and UIController. Awake seeds the money and the
 * render texture, then calls Init: at once in scenes other than index 0, or later through the
 * MyJSONClass load callback in scene 0. Init picks Game or Tutorial. Button handlers set the time
 * scale, switch state, report to Analytics and then update CurrentMenu.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using AnalyticsPack;

namespace GameCore
{ 
    public class GameManager : MonoBehaviour 
    {
        /// <summary>
        /// Filled lazily by Instance. Unity's overloaded null check makes a destroyed manager from
        /// an earlier scene compare as null, so the getter searches the new scene again.
        /// </summary>
        private static GameManager instance;
        /// <summary>
        /// Shared cache of MyJSONClass.CloudBalanceId, filled by either Awake or balanceSheetId.
        /// While the id is null, each access reads it again.
        /// </summary>
        private static string balanceSheet;
        public enum GameState
        {
            Game,
            Pause,
            Shop,
            Win,
            Lose,
            Map,
            Tutorial
        }

        public GameState state;

        /// <summary>
        /// Inspector group of objects that are active only while state equals this panel's state;
        /// useMainCam chooses which camera renders during it.
        /// </summary>
        [System.Serializable]
        public class Panel
        {
            /// <summary>
            /// Filled by OnValidate from state, so inspector array entries are labelled by their
            /// state.
            /// </summary>
            [HideInInspector] public string name;
            public GameState state;
            public GameObject[] gameObjects;
            public Vector2 initialSize;
            public bool useMainCam = true;
        }

        public Panel[] panels;
        /// <summary>
        /// Last panel SetGameState matched. It is null until the first match, so the first
        /// transition skips camera switching.
        /// </summary>
        protected Panel currentPanel;

        [Header("Game Parameters")]
        public int ScoresOnCurrentLevel;
        public int scores;  // Reward for level
        public int crystals;
        public int xp;
        /// <summary>
        /// Amount Reward grants when it is called with a negative or omitted argument.
        /// </summary>
        public int standartReward = 100;
        public int paidVersionStartMoney = 10000;

        [Header("GUI")]
        public GameObject[] starsEnabled;
        public GameObject[] starsDisabled;
        public GameObject noMoneyPanel;
        public GameObject loadingPanel;
        public Text infoText;
        /// <summary>
        /// Kept so a new ShowInfo can stop the running message before it starts another.
        /// </summary>
        Coroutine infoCoroutine;
        public Text textScores;

        [Header("Main Camera")]
        public Camera cameraMain;
        public Camera otherCamera;
        public RawImage backgroundCamImage;

        /// <summary>
        /// Awake replaces any serialized value with a screen-sized texture with a 16-bit depth
        /// buffer.
        /// </summary>
        public RenderTexture mainScreenRenderTexture;
        public Texture2D tempTexture2D;

        public AudioListener cameraAudioListener;

        [Header("Sounds")]
        public AudioSource soundEffects;
        public AudioSource music;

        public static GameManager Instance
        {
            get
            {
                if (instance == null)
                    instance = FindObjectOfType<GameManager>();

                return instance;
            }
        }

        public static string balanceSheetId
        {
            get
            {
                if (balanceSheet == null)
                {
                    balanceSheet = MyJSONClass.CloudBalanceId;
                }
                return balanceSheet;
            }
        }

        public Transform mapMarksContainer;
        private bool tutorial;
        public Text levelReward;

        /// <summary>
        /// Editor-time hook that keeps panel labels in step with their states.
        /// </summary>
        void OnValidate()
        {
            if (panels != null)
                foreach (Panel panel in panels)
                {
                    panel.name = panel.state.ToString();
                }
        }

        public void OpenGameURL(string sURL)
        {
            Application.OpenURL(sURL);
        }

        /// <summary>
        /// Resets mission progress and, if the player has it, MakeChildAbility; money in "scores"
        /// is not touched.
        /// </summary>
        public void ResetProgress()
        {
            MissionManager.Instance.Restart();

            MakeChildAbility makeChildAbility = Player.Instance.GetAbility<MakeChildAbility>();
            if (makeChildAbility != null)  makeChildAbility.Restart();
        }

        /// <summary>
        /// Time.timeScale is global and survives scene loads, so it is reset to 1 before reloading;
        /// a paused scale of 0 would otherwise freeze the new scene.
        /// </summary>
        public void ButtonRestart()
        {
            ResetProgress();
            MonoSingleton<Analytics>.Instance.events.main.TapRestart(MonoSingleton<Analytics>.Instance.CurrentMenu);
            Time.timeScale = 1;
            Application.LoadLevel("Game");
        }
        public void ButtonNextLevel()
        {
            Debug.Log("<color=yellow><b>Уровень " + (PlayerPrefs.GetInt("currentLevel") + 1) + " загружен</b></color>");
            Time.timeScale = 1;
            // The level index stops at levelMax - 1, so the last level reloads itself.
            if (PlayerPrefs.GetInt("currentLevel") + 1 < PlayerPrefs.GetInt("levelMax"))
            { 
                // A missing PlayerPrefs key reads as 0. With levelMax 10, level 8 becomes 9 and
                // then stays 9; if levelMax was never set, 1 < 0 fails and the level never
                // advances.
                PlayerPrefs.SetInt("currentLevel", PlayerPrefs.GetInt("currentLevel") + 1);
            }
            Application.LoadLevel("Game");
        }

        public void SoundPlay(string s)
        {
            // The name must match an active object that has an AudioSource; otherwise Find returns
            // null and the chained call throws.
            GameObject.Find(s).GetComponent<AudioSource>().Play();
        }
        public void ButtonMainMenu()
        {            
            Time.timeScale = 1;
            // The tap is reported with the menu being left, so CurrentMenu is changed only after
            // the event.
            MonoSingleton<Analytics>.Instance.events.main.TapMainMenu(MonoSingleton<Analytics>.Instance.CurrentMenu);
            MonoSingleton<Analytics>.Instance.CurrentMenu = Menu.MainMenu;
            Application.LoadLevel("Menu");
        }

        /// <summary>
        /// Pausing stops scaled time, including WaitForSeconds in ShowInfo. Resuming reports
        /// TapResume before CurrentMenu returns to the game window.
        /// </summary>
        public void ButtonPause(bool pauseOn)
        {
            if (pauseOn)
            {
                Time.timeScale = 0;
                SetGameState(GameState.Pause);
                MonoSingleton<Analytics>.Instance.events.main.TapPause(MonoSingleton<Analytics>.Instance.CurrentMenu);
                MonoSingleton<Analytics>.Instance.CurrentMenu = Menu.PauseWindow;
            }
            else
            {
                Time.timeScale = 1f;
                SetGameState(GameState.Game);
                MonoSingleton<Analytics>.Instance.events.main.TapResume(MonoSingleton<Analytics>.Instance.CurrentMenu);
                MonoSingleton<Analytics>.Instance.CurrentMenu = Menu.GameWindow;
            }

        }


        /// <summary>
        /// Same sequence as ButtonPause, with the shop panel and shop analytics.
        /// </summary>
        public void ButtonShop(bool shopOn)
        {
            if (shopOn)
            {
                Time.timeScale = 0;
                SetGameState(GameState.Shop);
                MonoSingleton<Analytics>.Instance.events.main.TapShop(MonoSingleton<Analytics>.Instance.CurrentMenu);
                MonoSingleton<Analytics>.Instance.CurrentMenu = Menu.ShopWindow;
            }
            else
            {
                Time.timeScale = 1;
                SetGameState(GameState.Game);
                MonoSingleton<Analytics>.Instance.events.main.TapResume(MonoSingleton<Analytics>.Instance.CurrentMenu);
                MonoSingleton<Analytics>.Instance.CurrentMenu = Menu.GameWindow;
            }
        }

        /// <summary>
        /// Unlike pause and shop, the map sends no analytics and leaves CurrentMenu unchanged.
        /// </summary>
        public void ButtonMap(bool mapOn)
        {
            if (mapOn)
            {
                Time.timeScale = 0;
                SetGameState(GameState.Map);
            }
            else
            {
                Time.timeScale = 1;
                SetGameState(GameState.Game);
            }
        }

        public void Win()
        {
            Time.timeScale = 0;

            int stars = 0;

            // Only the stored total grows here; the scores field and money UI are not updated, and
            // the next Awake rereads the field from this key.
            PlayerPrefs.SetInt("scores", PlayerPrefs.GetInt("scores") + ScoresOnCurrentLevel);

            SetGameState(GameState.Win);
            
            // Level score maps to stars as 300 or more → 3 and 200 to 299 → 2, with anything
            // lower, including 0, still giving 1 star. So 250 gives 2.
            if (ScoresOnCurrentLevel >= 300)
            {
                stars = 3;
            }
            else if (ScoresOnCurrentLevel >= 200)
            {
                stars = 2;
            }
            else
            {
                stars = 1;
            }

            // Shows the first `stars` filled icons; the loop below shows empty icons for the rest.
            // With 2 stars, index 2 is the only empty one.
            for (int i = 0; i < stars; i++)
            {
                starsEnabled[i].SetActive(true);
                starsDisabled[i].SetActive(false);
            }

            for (int i = stars; i < 3; i++)
            {
                starsEnabled[i].SetActive(false);
                starsDisabled[i].SetActive(true);
            }

            // Keeps the best result per level under "levelStars" plus the level index. A missing
            // key reads 0, so a first win always saves, and a worse replay changes nothing.
            if (PlayerPrefs.GetInt("levelStars" + PlayerPrefs.GetInt("currentLevel").ToString()) < stars)
            {
                PlayerPrefs.SetInt("levelStars" + PlayerPrefs.GetInt("currentLevel").ToString(), stars);
            }
            LevelEvents.WinLevel();
        }

        public void Lose()
        {
            Time.timeScale = 0;            
            SetGameState(GameState.Lose);
            MonoSingleton<Analytics>.Instance.events.main.Loselevel(-1);
        }

        /// <summary>
        /// Order matters: the money key and field must exist before UIController shows them, and
        /// the render texture must exist before SetGameState can snapshot into it.
        /// </summary>
        void Awake()
        {
            if (!PlayerPrefs.HasKey("scores"))
            {
                PlayerPrefs.SetInt("scores", 0);
            }

            if (balanceSheet == null)
            {
                balanceSheet = MyJSONClass.CloudBalanceId;
            }


            ScoresOnCurrentLevel = 0;
            scores = PlayerPrefs.GetInt("scores");
            UIController.Instance.SetMoney(scores);

            mainScreenRenderTexture = new RenderTexture(Screen.width, Screen.height, 16);

            loadingPanel.SetActive(true);
			if (Application.loadedLevel != 0) 
			{
                // A missing "tutorialShown" key reads 0, so the tutorial runs on a first launch.
                tutorial = PlayerPrefs.GetInt("tutorialShown") == 0;
                // Init runs synchronously here and sets its own time scale, so the tutorial check
                // below has the last word on it in these scenes.
                OnAdsLoaded(true);
                if (Tutorial.Instance != null && Tutorial.Instance.State == TutorialState.InProcess)
                {
                    Time.timeScale = 0;

                }
                else
                {
                    Time.timeScale = 1;
                }
			}
			else 
			{
				Time.timeScale = 1;
				// In scene 0, Init waits for the MyJSONClass load callback while the loading panel
				// stays visible; OnDestroy removes this listener.
				MyJSONClass.AddOnLoadListener(OnAdsLoaded);
			}
        }

        /// <summary>
        /// The flag passed in is ignored; each call hides the loading panel and runs Init.
        /// </summary>
        void OnAdsLoaded(bool check)
        {
			loadingPanel.SetActive(false);
            Init();
        }

		void OnDestroy()
		{
			MyJSONClass.RemoveOnLoadListener (OnAdsLoaded);
		}

        /// <summary>
        /// Chooses Analytics' menu by whether a MenuManager sits on this object. The shop lookup
        /// includes inactive children and needs a ShopController to exist.
        /// </summary>
        void Init()
        {
            if (CloudHelper.Instance != null)
            {
                CloudHelper.Instance.LoadData();
            }
            if (GetComponent<MenuManager>())
            {
                MonoSingleton<Analytics>.Instance.CurrentMenu = Menu.MainMenu;
            }
            else
            {
                MonoSingleton<Analytics>.Instance.CurrentMenu = Menu.GameWindow;
            }
			if (!this.tutorial) 
			{
				Time.timeScale = 1;
				SetGameState (GameState.Game);
			} 
			else 
			{
				Time.timeScale = 0;
				SetGameState (GameState.Tutorial);
				// Marking the tutorial as shown here means later runs start straight in Game.
				PlayerPrefs.SetInt ("tutorialShown", 1);
			}
			ShopController shop = GetComponentInChildren<ShopController> (true);
			shop.Initialize ();
        }
        /// <summary>
        /// State is switched from Tutorial to Game, which makes SetGameState report
        /// CompleteTutorial.
        /// </summary>
        public void ExitTutorial()
        {
            SetGameState(GameState.Game);
            Time.timeScale = 1;
        }

		/// <summary>
		/// With scores 500, a price of 300 leaves 200 and returns true. A price of 600 returns
		/// false, leaves the balance unchanged and opens the no-money panel; a price of 0 always
		/// succeeds.
		/// </summary>
		public bool Buy(int price)
		{

			Debug.LogError ("#######Buy###" + price);
			if (scores >= price)
			{
				scores -= price;
				PlayerPrefs.SetInt("scores", scores);
				UIController.Instance.SetMoney(scores);
				return true;
			}
			else
			{
				MonoSingleton<Analytics>.Instance.events.main.NoMoney(MonoSingleton<Analytics>.Instance.CurrentMenu);
				MonoSingleton<Analytics>.Instance.CurrentMenu = Menu.NoMoneyWindow;
				noMoneyPanel.SetActive(true);
				return false;
			}
		}

		/// <summary>
		/// Writes the new balance to PlayerPrefs and the UI at once; a negative amount lowers it
		/// with no floor.
		/// </summary>
		public void AddMoney(int add)
		{
			Debug.LogError("##AddMoney " + add);
			scores += add;
			PlayerPrefs.SetInt("scores", scores);
			UIController.Instance.SetMoney(scores);
		}

		public void AddMoney(string key)
		{
			// Looks the reward up by name, taking the first match; with no controller or an
			// unknown key, nothing is added.
			GameRewardsController.Reward reward = GameRewardsController.Instance != null ? GameRewardsController.Instance.rewards.Find(o => o.name == key) : null;
			if (reward != null) AddMoney(reward.value);
		}

		public void Reward(int reward = -1)
		{
			Debug.LogError("##Reward ");
			// Only negative values fall back, so Reward() adds standartReward (100 by default),
			// while Reward(0) adds nothing.
			if (reward < 0)
			{
				reward = standartReward;
			}
			AddMoney(reward);
			MonoSingleton<Analytics>.Instance.events.main.CompleteReward(MonoSingleton<Analytics>.Instance.CurrentMenu, 1, -1);            
		}


        /// <summary>
        /// Needs cam.targetTexture set. It renders into that texture as the active target, copies
        /// the pixels to a new Texture2D, and restores the previously active render texture.
        /// </summary>
        Texture2D RTImage(Camera cam)
        {
            RenderTexture currentRT = RenderTexture.active;
            RenderTexture.active = cam.targetTexture;
            cam.Render();
            Texture2D image = new Texture2D(cam.targetTexture.width, cam.targetTexture.height);
            image.ReadPixels(new Rect(0, 0, cam.targetTexture.width, cam.targetTexture.height), 0, 0);
            image.Apply();
            RenderTexture.active = currentRT;
            return image;
        }

        public void SetGameState(GameState _state)
        {
            
            // Must be checked before state is overwritten, since it compares the old state with
            // the new one.
            if (state == GameState.Tutorial && _state == GameState.Game)
                MonoSingleton<Analytics>.Instance.events.main.CompleteTutorial(1);
            state = _state;

            // Every panel's objects are switched; those of the matching panel are turned on and
            // all others off. Panels with no non-null objects never become currentPanel, and if
            // several panels share a state, the last one wins.
            foreach (Panel panel in panels)
            {
                foreach (GameObject obj in panel.gameObjects)
                {
                    if (obj != null)
                    {
                        if (panel.state == state)
                        {
                            if (currentPanel != null)
                            {
                                // A snapshot is taken only when leaving a main-camera panel for
                                // one that uses the other camera. After the first object,
                                // currentPanel equals panel, so this block does not repeat for the
                                // panel's other objects.
                                if (currentPanel.useMainCam && !panel.useMainCam)
                                {
                                    cameraMain.targetTexture = mainScreenRenderTexture;
                                    if (tempTexture2D != null) Destroy(tempTexture2D);
                                    tempTexture2D = RTImage(cameraMain);
                                    cameraMain.targetTexture = null;
                                    // Once the camera stops targeting it, the render texture keeps
                                    // the frame just drawn, which then shows as a frozen
                                    // background behind the other camera.
                                    backgroundCamImage.texture = mainScreenRenderTexture;
                                }

                                cameraMain.gameObject.SetActive(panel.useMainCam);
                                otherCamera.gameObject.SetActive(!panel.useMainCam);
                                backgroundCamImage.gameObject.SetActive(!panel.useMainCam);

                            }

                            currentPanel = panel;
                        }

                        obj.SetActive(panel.state == state);
                    }
                }
            }
        }
        
        public void HideAll(float duration)
        {
            StartCoroutine(HideAllCoroutine(duration));
        }

        /// <summary>
        /// Counts unscaled real time, so it still runs out while Time.timeScale is 0.
        /// </summary>
        IEnumerator HideAllCoroutine(float duration)
        {

            var endTime = Time.realtimeSinceStartup + duration;

            while (endTime > Time.realtimeSinceStartup)
            {
                yield return 0;
            }
        }
       
        public void PaidResurrect()
        {

        }

        /// <summary>
        /// Resumes play and revives the player through its Health ability, which must be present.
        /// </summary>
        public void Resurrect()
        {
            SetGameState(GameState.Game);
            Time.timeScale = 1;
            Health abilityHealth = Player.Instance.GetAbility<Health>();
            abilityHealth.Resurrect();
            MonoSingleton<Analytics>.Instance.events.main.CompleteReward(MonoSingleton<Analytics>.Instance.CurrentMenu, 3, -1);            
        }

        public void ShowInfo(string info)
        {
            // Stopping the previous coroutine prevents an earlier message's timer from fading or
            // hiding the newer text.
            if (infoCoroutine != null)
                StopCoroutine(infoCoroutine);

            infoCoroutine = StartCoroutine(ShowInfoCoroutine(info));
        }

        public void ShowInfo(string info, float time)
        {
            if (infoCoroutine != null)
                StopCoroutine(infoCoroutine);

            infoCoroutine = StartCoroutine(ShowInfoCoroutineWithTimer(info, time));
        }

        IEnumerator ShowInfoCoroutineWithTimer(string info, float time)
        {
            infoText.text = info;
            Color color = Color.white;
            infoText.color = color;

            // WaitForSeconds uses scaled time, so while the game is paused the text stays fully
            // visible.
            yield return new WaitForSeconds(time);

            color.a = 0;
            infoText.color = color;
        }

        IEnumerator ShowInfoCoroutine(string info)
        {
            infoText.text = info;
            Color color = Color.white;
            infoText.color = color;

            yield return new WaitForSeconds(3);

            var time = Time.realtimeSinceStartup;

            // After 3 scaled seconds, alpha equals the real time left in a one-second fade; 0.25 s
            // in, it is 0.75.
            while (time + 1 > Time.realtimeSinceStartup && color.a > 0)
            {
                color.a = time + 1 - Time.realtimeSinceStartup;
                infoText.color = color;

                yield return 0;
            }

            // The loop can exit with alpha slightly above 0, so it is forced to 0 at the end.
            color.a = 0;
            infoText.color = color;
        }
    }
}
