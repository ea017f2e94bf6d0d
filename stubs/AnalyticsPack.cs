// Stand-in for the analytics SDK (AnalyticsPack): records and logs each event.
using System.Collections.Generic;
using UnityEngine;

namespace AnalyticsPack
{
    public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                    instance = FindObjectOfType<T>();
                if (instance == null)
                {
                    GameObject go = new GameObject(typeof(T).Name);
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<T>();
                }
                return instance;
            }
        }
    }

    public enum Menu
    {
        MainMenu,
        PauseWindow,
        GameWindow,
        ShopWindow,
        NoMoneyWindow
    }

    public class Analytics : MonoSingleton<Analytics>
    {
        public Menu CurrentMenu;
        public List<string> log = new List<string>();
        public Events events;

        public Analytics()
        {
            events = new Events { main = new MainEvents { analytics = this } };
        }
    }

    public class Events
    {
        public MainEvents main;
    }

    public class MainEvents
    {
        public Analytics analytics;

        void Record(string line)
        {
            analytics.log.Add(line);
            Debug.Log(line);
        }

        public void TapRestart(Menu menu) { Record("TapRestart " + menu); }
        public void TapMainMenu(Menu menu) { Record("TapMainMenu " + menu); }
        public void TapPause(Menu menu) { Record("TapPause " + menu); }
        public void TapResume(Menu menu) { Record("TapResume " + menu); }
        public void TapShop(Menu menu) { Record("TapShop " + menu); }
        public void Loselevel(int level) { Record("Loselevel " + level); }
        public void NoMoney(Menu menu) { Record("NoMoney " + menu); }
        public void CompleteReward(Menu menu, int type, int value) { Record("CompleteReward " + menu + " " + type + " " + value); }
        public void CompleteTutorial(int step) { Record("CompleteTutorial " + step); }
    }
}
