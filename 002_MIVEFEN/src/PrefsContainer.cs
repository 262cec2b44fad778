/// <summary>
/// Everything the game saves, written whole as JSON by PrefsManager (public fields only). The
/// constructor only sizes the arrays; PrefsManager.LoadPrefsLate fills the first-run defaults.
/// </summary>
public class PrefsContainer {

	//controls and sound
	public int acceleration;
	public int steering;
	public float sensitivity;
	public float soundValue;
	public float musicValue;
	public float soundVolume;
	public int camNum;
	public bool langEng;

	//currency
	public int moneyBalance;
	public int premiumBalance;
	public int doubleMoney;

	//cars: one slot per car of the CARS table
	public string[] carsInfo;
	public bool[] carSeen;
	public int[] carGames;
	public int activeCarNr;
	public int carNum;
	public int carIndex;
	public int highestCarBought;
	public int highestCarBoughtGlobal;
	public int highestActiveCar;

	//stages: one slot per map pin, three goals per stage
	public int[] trackUnlocked;
	public int[] best;
	public int[] bestScore;
	public int[] star;
	public int[] scoreReq;
	public int highestLevel;
	public int tempModeNr;

	//tiers
	public int[] tierUnlocked;
	public float[] tierPercentage;

	//achievements and leaderboards
	public int[] achievementClaimed;
	public int[] achievementValue;
	public int[] leaderboard;

	//player level
	public int playerExp;
	public int playerLevel;
	public int playerLevelDif;
	public int levelUp;
	public int[] levelPrice;
	public int avatar;

	//boost charges from the daily reward
	public int freeUpgradeCount;
	public int coinMagnetCount;
	public int turboCount;
	public int fasterNitroRefillCount;
	public int cashMultiplierCount;
	public int firstRandomBoost;

	//daily race and daily reward
	public string lastDaily;
	public int dailyCompleted;
	public int currentDailyRace;
	public int dailyDay;
	public string dailyReward;
	public string lastVideoDailyTime;
	public int videoContinueCounter;

	//statistics
	public int raceNumber;
	public int totalScore;
	public int totalNearMisses;
	public int totalDistance;
	public int gamesPlayed;
	public int gamesFinished;
	public int dailyPlayed;
	public int dailyFinished;
	public int gamesPlayedSession;
	public int gamesFinishedSession;
	public int[] last10finished;

	//boss grind lock
	public bool bossGrind;
	public int lockCarPrice;
	public int lockStage;
	public int lockSwrveId;
	public int grindTier;
	public string lockTime;

	//tutorials and first start
	public int start;
	public int crosshairTutorial;
	public int policeTutorial;
	public int garageTutorial;
	public int customizeTutorial;

	//promo keys
	public int usedKeys;
	public string[] usedKeysLong;
	public bool keysPrizeCar;
	public string playerPublicKey;
	public string playerCodeLong;

	//other
	public string lastActivity;
	public int raterSession;
	public int MoPubAdsEnabled;
	public int iCloudEnabled;

	public PrefsContainer(){
		carsInfo = new string[25];
		carSeen = new bool[25];
		carGames = new int[25];

		trackUnlocked = new int[105];
		best = new int[105];
		bestScore = new int[105 * 3];
		star = new int[105 * 3];
		scoreReq = new int[105 * 3];

		tierUnlocked = new int[7];
		tierPercentage = new float[7];

		achievementClaimed = new int[66];
		achievementValue = new int[66];
		leaderboard = new int[7];

		levelPrice = new int[100];
		last10finished = new int[10];
		usedKeysLong = new string[3];
	}
}
