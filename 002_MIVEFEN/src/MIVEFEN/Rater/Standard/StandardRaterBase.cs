using System;
using UnityEngine;

namespace MIVEFEN.Rater.Standard
{
    /// <summary>
    /// Asks for a rating when the player is doing well: after a few sessions, a few races this
    /// run, more wins than losses and the last race won. Once per run; after "later" again only a
    /// few sessions on; never again once rated low or high. The answer is kept in PlayerPrefs.
    /// </summary>
    public abstract class StandardRaterBase<T> : MonoBehaviour where T : StandardRaterBase<T>
    {
        private const string AnswerKey = "RaterAnswer";
        private const string ShownSessionKey = "RaterShownSession";
        private const int AnswerNone = 0;
        private const int AnswerLow = 1;
        private const int AnswerHigh = 2;

        private static T instance;

        /// <summary>
        /// The rater in the scene, or a new one kept across scenes when there is none.
        /// </summary>
        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType(typeof(T)) as T;
                    if (instance == null)
                    {
                        GameObject go = new GameObject(typeof(T).Name);
                        DontDestroyOnLoad(go);
                        instance = go.AddComponent<T>();
                    }
                }
                return instance;
            }
        }

        public int minSessions = 2;
        public int minGames = 3;
        public int minGameBalance = 2;
        public int minWonInARow = 1;
        /// <summary>
        /// Sessions to wait after the player chose "later".
        /// </summary>
        public int sessionsAfterLater = 2;

        private Func<int> session;
        private Func<int> gameCounter;
        private Func<int> gameBalance;
        private Func<int> wonInARow;
        private Func<bool> canShowRaterWindow;
        private Action showRaterWindow;
        private Action<string, string> analyticsAction;

        private bool shownThisSession;
        private string lastPlacement = string.Empty;

        /// <summary>
        /// Implementations hand their counters and window over through the Init below.
        /// </summary>
        public abstract void Init();

        public void Init(Func<int> session, Func<int> gameCounter, Func<int> gameBalance, Func<int> wonInARow, Func<bool> canShowRaterWindow, Action showRaterWindow)
        {
            this.session = session;
            this.gameCounter = gameCounter;
            this.gameBalance = gameBalance;
            this.wonInARow = wonInARow;
            this.canShowRaterWindow = canShowRaterWindow;
            this.showRaterWindow = showRaterWindow;
        }

        public void SetAnalyticsAction(Action<string, string> analyticsAction)
        {
            this.analyticsAction = analyticsAction;
        }

        public bool CanShow()
        {
            if (session == null || shownThisSession)
            {
                return false;
            }

            if (PlayerPrefs.GetInt(AnswerKey, AnswerNone) != AnswerNone)
            {
                return false;
            }

            int currentSession = session();
            int shownSession = PlayerPrefs.GetInt(ShownSessionKey, 0);
            if (shownSession > 0 && currentSession - shownSession < sessionsAfterLater)
            {
                return false;
            }

            return currentSession >= minSessions
                && gameCounter() >= minGames
                && gameBalance() >= minGameBalance
                && wonInARow() >= minWonInARow
                && canShowRaterWindow();
        }

        /// <summary>
        /// Shows the rater window if the rules allow; placement names the place asking, for
        /// analytics. Returns whether it was shown.
        /// </summary>
        public bool Show(string placement)
        {
            if (!CanShow())
            {
                return false;
            }

            shownThisSession = true;
            lastPlacement = placement;
            PlayerPrefs.SetInt(ShownSessionKey, session());
            PlayerPrefs.Save();
            Report("show", placement);
            showRaterWindow();
            return true;
        }

        /// <summary>
        /// "Later": asked again sessionsAfterLater sessions on.
        /// </summary>
        public void NoAction()
        {
            Report("later", lastPlacement);
        }

        public void LowAction()
        {
            SaveAnswer(AnswerLow);
            Report("low", lastPlacement);
        }

        public void HighAction()
        {
            SaveAnswer(AnswerHigh);
            Report("high", lastPlacement);
        }

        private void SaveAnswer(int answer)
        {
            PlayerPrefs.SetInt(AnswerKey, answer);
            PlayerPrefs.Save();
        }

        private void Report(string action, string placement)
        {
            if (analyticsAction != null)
            {
                analyticsAction("rater", action + ":" + placement);
            }
        }
    }
}
