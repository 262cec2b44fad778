/*
 * Keeps one object alive across scene loads that counts app sessions and game results in
 * SessionInfo, where RaterController reads them. Start publishes the instance, initialises the
 * controller, then loads the saved session count and adds one for this launch.
 */
using MIVEFEN.ExtendedInput.Navigation;
using MIVEFEN.Rater.Standard;
using UnityEngine;

namespace MIVEFEN.Rater.Example
{
    public class Rater : MonoBehaviour
	{
		public static Rater instance;
		
		public GameObject raterWindow;
        public int backWindow = 0;
        public int track = 0;

		void Start ()
		{
			instance = this;
			DontDestroyOnLoad(gameObject);
			Init();
		}

		public void Init()
		{
			RaterController.Instance.Init();
			// The stored count is loaded before AddSession increments and saves it, so each launch
			// adds exactly one.
			SessionInfo.Session = PlayerPrefs.GetInt("RaterSession", 0);
			AddSession();
		}

		void OnDestroy()
		{
			instance = null;
			Destroy(gameObject.GetComponent<Rigidbody>());
			Destroy(gameObject.GetComponent<Collider>());
			Destroy(gameObject);
			Destroy(this);
		}

		public void AddSession()
		{
			SessionInfo.Session++;
			PlayerPrefs.SetInt("RaterSession", SessionInfo.Session);
		}
		
		public void AddGameWin()
		{
			SessionInfo.GameCounter++;
			SessionInfo.GameBalance++;
			SessionInfo.WonInARow++;
		}

		public void AddGameLoose()
		{
			SessionInfo.GameCounter++;
			SessionInfo.GameBalance--;
			// The balance rises by one per win and falls by one per loss but never goes below
			// zero.
			if(SessionInfo.GameBalance < 0)SessionInfo.GameBalance = 0;
			// Any loss breaks the winning streak.
			SessionInfo.WonInARow = 0;
		}
		
		public void AddGame()
		{
			SessionInfo.GameCounter++;
		}
		



		void OnGUI()
		{
		}

	}


}
