/*
 * Tracks progress for 66 achievements and 7 leaderboards, saves it through PrefsManager and sends
 * unlocks and scores to Google Play Games through PlayGameServices. Start fills the ID tables and
 * keeps the object alive across scenes. Once Global.loaderDone is set, LoadValues copies saved
 * progress and maxima into the arrays and re-sends finished achievements and stored leaderboard
 * bests. The Set/Add methods map each stat onto a fixed range of achievement slots. Achievements
 * finished while a GameController exists and its game is not over wait in lateAchiev until
 * ReportLateAchievs sends them; the per-race near-miss counters rely on ResetOneGameAchievs to
 * zero them between races.
 */
using UnityEngine;
using System.Collections;
using Prime31;
using System.Collections.Generic;

public class AchievementsManager : MonoBehaviour
{
    public static AchievementsManager instance;
    /// <summary>
    /// Per-achievement state indexed 0 to 65, parallel to achievBundle. LoadValues fills all three
    /// from saved prefs and AchievementsData, so those sources must hold at least 66 entries.
    /// </summary>
    public bool[] achievementClaimed = new bool[66];
    public int[] achievementValue = new int[66];
    public int[] achievementMax = new int[66];

    //ach bundles
    string[] achievBundle = new string[66];
    string[] leaderboardBundle = new string[7];
    public enum Leaderboard {score = 0, combo = 1, nearMiss = 2, distance = 3, totalScore = 4, totalNearMiss = 5, totalDistance = 6};	// leaderboardBundle slots

    /// <summary>
    /// Raised whenever an achievement reaches its maximum while unclaimed; nothing in this class
    /// clears it.
    /// </summary>
    public bool newAchiev;
    /// <summary>
    /// Near-miss counts for the current race only: all speeds, and speeds of at least 130, 160 and
    /// 195. SetNearMiss compares them with the per-race bests stored in slots 5-8 and 17-22.
    /// </summary>
    public int nearMissOG;
    public int nearMiss130OG, nearMiss160OG, nearMiss195OG;
    public int achievUnlocked;
    public int achievClaimed;
    /// <summary>
    /// Set at the end of LoadValues, once the arrays hold saved data.
    /// </summary>
    public bool achievLoaded;
    /// <summary>
    /// Grows by 0.01 each time an UnlockAchievement coroutine sends its unlock.
    /// </summary>
    float startAchievDelay;

    int tempLeaderboard;
    /// <summary>
    /// Ids of achievements completed mid-race, held until ReportLateAchievs runs. Every enqueue is
    /// guarded by Contains, so an id appears at most once.
    /// </summary>
    Queue<int> lateAchiev = new Queue<int>();
    int currentAchiev;

    /// <summary>
    /// The ID tables are filled before WaitForLoader starts, so LoadValues always finds them
    /// populated.
    /// </summary>
    void Start()
    {
        startAchievDelay = 0;

        #region Bundles
        //speed
        achievBundle[0] = "ACHIEVEMENT_ID_0";
        achievBundle[1] = "ACHIEVEMENT_ID_1";
        achievBundle[2] = "ACHIEVEMENT_ID_2";
        achievBundle[3] = "ACHIEVEMENT_ID_3";
        achievBundle[4] = "ACHIEVEMENT_ID_4";
        //near misses
        achievBundle[5] = "ACHIEVEMENT_ID_5";
        achievBundle[6] = "ACHIEVEMENT_ID_6";
        achievBundle[7] = "ACHIEVEMENT_ID_7";
        achievBundle[8] = "ACHIEVEMENT_ID_8";
        //scores
        achievBundle[9] = "ACHIEVEMENT_ID_9";
        achievBundle[10] = "ACHIEVEMENT_ID_10";
        achievBundle[11] = "ACHIEVEMENT_ID_11";
        achievBundle[12] = "ACHIEVEMENT_ID_12";
        achievBundle[13] = "ACHIEVEMENT_ID_13";
        achievBundle[14] = "ACHIEVEMENT_ID_14";
        achievBundle[15] = "ACHIEVEMENT_ID_15";
        achievBundle[16] = "ACHIEVEMENT_ID_16";
        //near misses - 1 race
        achievBundle[17] = "ACHIEVEMENT_ID_17";
        achievBundle[18] = "ACHIEVEMENT_ID_18";
        achievBundle[19] = "ACHIEVEMENT_ID_19";
        achievBundle[20] = "ACHIEVEMENT_ID_20";
        achievBundle[21] = "ACHIEVEMENT_ID_21";
        achievBundle[22] = "ACHIEVEMENT_ID_22";
        //unlocked tier
        achievBundle[23] = "ACHIEVEMENT_ID_23";
        achievBundle[24] = "ACHIEVEMENT_ID_24";
        achievBundle[25] = "ACHIEVEMENT_ID_25";
        achievBundle[26] = "ACHIEVEMENT_ID_26";
        achievBundle[27] = "ACHIEVEMENT_ID_27";
        achievBundle[28] = "ACHIEVEMENT_ID_28";
        //tier stars
        achievBundle[29] = "ACHIEVEMENT_ID_29";
        achievBundle[30] = "ACHIEVEMENT_ID_30";
        achievBundle[31] = "ACHIEVEMENT_ID_31";
        achievBundle[32] = "ACHIEVEMENT_ID_32";
        achievBundle[33] = "ACHIEVEMENT_ID_33";
        achievBundle[34] = "ACHIEVEMENT_ID_34";
        achievBundle[35] = "ACHIEVEMENT_ID_35";
        //all stars
        achievBundle[36] = "ACHIEVEMENT_ID_36";
        achievBundle[37] = "ACHIEVEMENT_ID_37";
        achievBundle[38] = "ACHIEVEMENT_ID_38";
        //total score
        achievBundle[39] = "ACHIEVEMENT_ID_39";
        achievBundle[40] = "ACHIEVEMENT_ID_40";
        achievBundle[41] = "ACHIEVEMENT_ID_41";
        achievBundle[42] = "ACHIEVEMENT_ID_42";
        //coins - 1 race
        achievBundle[43] = "ACHIEVEMENT_ID_43";
        achievBundle[44] = "ACHIEVEMENT_ID_44";
        achievBundle[45] = "ACHIEVEMENT_ID_45";
        //coins collected
        achievBundle[46] = "ACHIEVEMENT_ID_46";
        achievBundle[47] = "ACHIEVEMENT_ID_47";
        achievBundle[48] = "ACHIEVEMENT_ID_48";
        //near misses - total
        achievBundle[49] = "ACHIEVEMENT_ID_49";
        achievBundle[50] = "ACHIEVEMENT_ID_50";
        achievBundle[51] = "ACHIEVEMENT_ID_51";
        //cash
        achievBundle[52] = "ACHIEVEMENT_ID_52";
        achievBundle[53] = "ACHIEVEMENT_ID_53";
        achievBundle[54] = "ACHIEVEMENT_ID_54";
        //combo
        achievBundle[55] = "ACHIEVEMENT_ID_55";
        achievBundle[56] = "ACHIEVEMENT_ID_56";
        achievBundle[57] = "ACHIEVEMENT_ID_57";
        //nb
        achievBundle[58] = "ACHIEVEMENT_ID_58";
        achievBundle[59] = "ACHIEVEMENT_ID_59";
        achievBundle[60] = "ACHIEVEMENT_ID_60";
        //nitro
        achievBundle[61] = "ACHIEVEMENT_ID_61";
        achievBundle[62] = "ACHIEVEMENT_ID_62";
        //distance
        achievBundle[63] = "ACHIEVEMENT_ID_63";
        achievBundle[64] = "ACHIEVEMENT_ID_64";
        achievBundle[65] = "ACHIEVEMENT_ID_65";

        //leaderboard bundles
        leaderboardBundle[0] = "LEADERBOARD_ID_0";
        leaderboardBundle[1] = "LEADERBOARD_ID_1";
        leaderboardBundle[2] = "LEADERBOARD_ID_2";
        leaderboardBundle[3] = "LEADERBOARD_ID_3";
        leaderboardBundle[4] = "LEADERBOARD_ID_4";
        leaderboardBundle[5] = "LEADERBOARD_ID_5";
        leaderboardBundle[6] = "LEADERBOARD_ID_6";
        #endregion

        // Set only after the tables are filled; LoadValues itself calls ReportScore through this
        // static.
        instance = this;

        // Keeps the manager, its progress arrays and the lateAchiev queue alive across scene
        // loads.
        DontDestroyOnLoad(gameObject);

        StartCoroutine("WaitForLoader");
    }

    /// <summary>
    /// LoadValues reads PrefsManager.prefsContainer, so it is held back, polling once per frame,
    /// until the loader flag is set.
    /// </summary>
    IEnumerator WaitForLoader()
    {
        while(!Global.loaderDone)
        {
            yield return null;
        }

        // A zero-delay Invoke schedules LoadValues instead of calling it directly from the
        // coroutine.
        Invoke("LoadValues", 0);
    }

    public void LoadValues()
    {
        for(int i=0; i<achievementClaimed.Length; i++)
        {
            // Maxima come from AchievementsData on every load. Saved claim flags are ints, where 0
            // means unclaimed and any other value means claimed.
            achievementMax[i] = AchievementsData.instance.maxValue[i];

            if(PrefsManager.prefsContainer.achievementClaimed[i] == 0)
            {
                achievementClaimed[i] = false;
            }
            else
            {
                achievementClaimed[i] = true;
            }

            achievementValue[i] = PrefsManager.prefsContainer.achievementValue[i];

            // Completed achievements are sent again on every load when the player is signed in and
            // online, so an unlock that could not be sent earlier is sent now. A completed
            // achievement that is still unclaimed also raises newAchiev.
            if(achievementValue[i] == achievementMax[i])
            {
                if(PlayGameServices.isSignedIn() && Application.internetReachability != NetworkReachability.NotReachable)
                {
                    // Each unlock runs in its own UnlockAchievement coroutine.
                    StartCoroutine(UnlockAchievement(i));
                }

                if(!achievementClaimed[i])
                {
                    newAchiev = true;
                }
            }
        }

        // The bound of 7 matches leaderboardBundle and the Leaderboard enum. Only stored values
        // above 0 are reported. Because the value passed equals the stored one, ReportScore only
        // re-submits it and saves nothing.
        for(int i=0; i<7; i++)
        {
            tempLeaderboard = PrefsManager.prefsContainer.leaderboard[i];

            if(tempLeaderboard > 0)
            {
                instance.ReportScore(i, tempLeaderboard);
            }
        }

        achievLoaded = true;
    }

    /// <summary>
    /// Yields once with the current startAchievDelay before unlocking, then adds 0.01 so the next
    /// call yields a larger value.
    /// </summary>
    public IEnumerator UnlockAchievement(int achievNum)
    {
        yield return startAchievDelay;

        PlayGameServices.unlockAchievement(achievBundle[achievNum], true);
        startAchievDelay += 0.01f;
    }

    #region Set Values
    /// <summary>
    /// Accumulates into a counter that is not yet full, clamps at the maximum and saves. Example:
    /// value 90, max 100, add 25 gives 115, which is clamped to 100 and completes the achievement.
    /// Once the counter is full, further calls do nothing, so this path reaches completion at most
    /// once per achievement.
    /// </summary>
    public void AddAchiev(int achievId, int value)
    {
        if(achievementValue[achievId] < achievementMax[achievId])
        {
            achievementValue[achievId] += value;

            if(achievementValue[achievId] > achievementMax[achievId])
            {
                achievementValue[achievId] = achievementMax[achievId];
            }

            PrefsManager.prefsContainer.achievementValue[achievId] = achievementValue[achievId];
            PrefsManager.instance.SavePrefs();

            // On completion, the unlock is sent at once if no GameController exists or its game is
            // over. Otherwise the id is queued for ReportLateAchievs, so no unlock is sent
            // mid-race.
            if(achievementValue[achievId] == achievementMax[achievId] && !achievementClaimed[achievId])
            {
                newAchiev = true;

                if(GameController.instance != null && GameController.instance.gameOver)
                {
                    PlayGameServices.unlockAchievement(achievBundle[achievId], true);
                }
                else if(GameController.instance == null)
                {
                    PlayGameServices.unlockAchievement(achievBundle[achievId], true);
                }
                else if(!lateAchiev.Contains(achievId))
                {
                    lateAchiev.Enqueue(achievId);
                }
            }
        }
    }

    /// <summary>
    /// Keeps the highest value seen: a new value replaces the stored one only if it is larger, and
    /// anything above the maximum is clamped. Example with stored 40 and max 100: 30 leaves 40, 70
    /// stores 70, and 150 stores 100. Unlike AddAchiev, this saves and runs the completion check on
    /// every call, so a full but unclaimed achievement is unlocked again each time, or stays queued
    /// once.
    /// </summary>
    public void SetAchievValue(int achievId, int newValue)
    {
        if(newValue > achievementMax[achievId])
        {
            achievementValue[achievId] = achievementMax[achievId];
        }
        else if(newValue > achievementValue[achievId])
        {
            achievementValue[achievId] = newValue;
        }

        PrefsManager.prefsContainer.achievementValue[achievId] = achievementValue[achievId];
        PrefsManager.instance.SavePrefs();

        if(achievementValue[achievId] == achievementMax[achievId] && !achievementClaimed[achievId])
        {
            newAchiev = true;
            
            if(GameController.instance != null && GameController.instance.gameOver)
            {
                PlayGameServices.unlockAchievement(achievBundle[achievId], true);
            }
            else if(GameController.instance == null)
            {
                PlayGameServices.unlockAchievement(achievBundle[achievId], true);
            }
            else if(!lateAchiev.Contains(achievId))
            {
                lateAchiev.Enqueue(achievId);
            }
        }
    }

    /// <summary>
    /// True when AchievementsData flags the achievement for the current play mode: boss races for
    /// boss, daily races for bonus, and normal races for oneWay and twoWay. A slot with no matching
    /// flag gets no progress from any method that checks this.
    /// </summary>
    public bool CheckGameType(int achievID)
    {
        bool returnBool = false;

        if((AchievementsData.instance.bossRace[achievID] && Global.playModeType == Global.PlayModeType.boss)
        || (AchievementsData.instance.dailyRace[achievID] && Global.playModeType == Global.PlayModeType.bonus)
        || (AchievementsData.instance.normalRace[achievID] && (Global.playModeType == Global.PlayModeType.oneWay || Global.playModeType == Global.PlayModeType.twoWay)))
        {
            returnBool = true;
        }

        return returnBool;
    }

    /// <summary>
    /// Slots 0-4 keep the best speed reached in a matching mode.
    /// </summary>
    public void SetSpeedAchiev(int speed)
    {
        for(int i=0; i<5; i++)
        {
            if(CheckGameType(i))
            {
                SetAchievValue(i, speed);
            }
        }
    }

    /// <summary>
    /// Slots 49-51 add 1 to lifetime totals without a mode check. The per-race counters then feed
    /// the best-per-race slots. A threshold counter rises for each threshold the speed meets, so a
    /// near miss at 170 bumps the 130 and 160 counters but not the 195 one.
    /// </summary>
    public void SetNearMiss(int speed)
    {
        nearMissOG ++;

        AddAchiev(49, 1);
        AddAchiev(50, 1);
        AddAchiev(51, 1);

        // Slots 5-8 hold the best per-race count. A slot updates only while the race count is
        // above its stored best and not past its maximum. Example: with stored 3 and max 10, a
        // count of 4 writes 4, while a count of 11 writes nothing. Completion here is always
        // queued, never unlocked directly.
        for(int i=5; i<9; i++)
        {
            if(nearMissOG > achievementValue[i] && nearMissOG <= achievementMax[i])
            {
                if(CheckGameType(i))
                {
                    achievementValue[i] = nearMissOG;
                    PrefsManager.prefsContainer.achievementValue[i] = achievementValue[i];
                    PrefsManager.instance.SavePrefs();

                    if(achievementValue[i] == achievementMax[i] && !achievementClaimed[i] && !lateAchiev.Contains(i))
                    {
                        newAchiev = true;
                        lateAchiev.Enqueue(i);
                    }
                }
            }
        }

        // Slots 17-18 track near misses at 130 or more in one race, by the same rule.
        if(speed >= 130)
        {
            nearMiss130OG ++;

            if(nearMiss130OG > achievementValue[17] && nearMiss130OG <= achievementMax[17])
            {
                if(CheckGameType(17))
                {
                    achievementValue[17] = nearMiss130OG;
                    PrefsManager.prefsContainer.achievementValue[17] = achievementValue[17];
                    PrefsManager.instance.SavePrefs();

                    if(achievementValue[17] == achievementMax[17] && !achievementClaimed[17] && !lateAchiev.Contains(17))
                    {
                        newAchiev = true;
                        lateAchiev.Enqueue(17);
                    }
                }
            }

            if(nearMiss130OG > achievementValue[18] && nearMiss130OG <= achievementMax[18])
            {
                if(CheckGameType(18))
                {
                    achievementValue[18] = nearMiss130OG;
                    PrefsManager.prefsContainer.achievementValue[18] = achievementValue[18];
                    PrefsManager.instance.SavePrefs();

                    if(achievementValue[18] == achievementMax[18] && !achievementClaimed[18] && !lateAchiev.Contains(18))
                    {
                        newAchiev = true;
                        lateAchiev.Enqueue(18);
                    }
                }
            }
        }

        // Slots 19-20 use the same rule for speeds of 160 or more.
        if(speed >= 160)
        {
            nearMiss160OG ++;

            if(nearMiss160OG > achievementValue[19] && nearMiss160OG <= achievementMax[19])
            {
                if(CheckGameType(19))
                {
                    achievementValue[19] = nearMiss160OG;
                    PrefsManager.prefsContainer.achievementValue[19] = achievementValue[19];
                    PrefsManager.instance.SavePrefs();

                    if(achievementValue[19] == achievementMax[19] && !achievementClaimed[19] && !lateAchiev.Contains(19))
                    {
                        newAchiev = true;
                        lateAchiev.Enqueue(19);
                    }
                }
            }

            if(nearMiss160OG > achievementValue[20] && nearMiss160OG <= achievementMax[20])
            {
                if(CheckGameType(20))
                {
                    achievementValue[20] = nearMiss160OG;
                    PrefsManager.prefsContainer.achievementValue[20] = achievementValue[20];
                    PrefsManager.instance.SavePrefs();

                    if(achievementValue[20] == achievementMax[20] && !achievementClaimed[20] && !lateAchiev.Contains(20))
                    {
                        newAchiev = true;
                        lateAchiev.Enqueue(20);
                    }
                }
            }
        }

        // Slots 21-22 use the same rule for speeds of 195 or more.
        if(speed >= 195)
        {
            nearMiss195OG ++;

            if(nearMiss195OG > achievementValue[21] && nearMiss195OG <= achievementMax[21])
            {
                if(CheckGameType(21))
                {
                    achievementValue[21] = nearMiss195OG;
                    PrefsManager.prefsContainer.achievementValue[21] = achievementValue[21];
                    PrefsManager.instance.SavePrefs();

                    if(achievementValue[21] == achievementMax[21] && !achievementClaimed[21] && !lateAchiev.Contains(21))
                    {
                        newAchiev = true;
                        lateAchiev.Enqueue(21);
                    }
                }
            }

            if(nearMiss195OG > achievementValue[22] && nearMiss195OG <= achievementMax[22])
            {
                if(CheckGameType(22))
                {
                    achievementValue[22] = nearMiss195OG;
                    PrefsManager.prefsContainer.achievementValue[22] = achievementValue[22];
                    PrefsManager.instance.SavePrefs();

                    if(achievementValue[22] == achievementMax[22] && !achievementClaimed[22] && !lateAchiev.Contains(22))
                    {
                        newAchiev = true;
                        lateAchiev.Enqueue(22);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Adds the score to lifetime totals, then raises best-score slots 9-16 in a matching mode.
    /// Claimed slots are skipped and the score is clamped to each maximum. Completion unlocks
    /// straight away, even mid-race and without the sign-in check used in LoadValues.
    /// </summary>
    public void SetScore(int score)
    {
        //add score
        AddScore(score);

        //highest score
        for(int i=9; i<17; i++)
        {
            if(score > achievementValue[i] && !achievementClaimed[i])
            {
                if(CheckGameType(i))
                {
                    int achievScore = score;

                    if(achievScore > achievementMax[i])
                    {
                        achievScore = achievementMax[i];
                    }

                    achievementValue[i] = achievScore;
                    PrefsManager.prefsContainer.achievementValue[i] = achievementValue[i];
                    PrefsManager.instance.SavePrefs();

                    if(achievementValue[i] == achievementMax[i])
                    {
                        newAchiev = true;
                        PlayGameServices.unlockAchievement(achievBundle[i], true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Slots 39-42 accumulate score across calls.
    /// </summary>
    public void AddScore(int score)
    {
        for(int i=39; i<43; i++)
        {
            if(CheckGameType(i))
            {
                AddAchiev(i, score);
            }
        }
    }

    /// <summary>
    /// Slots 43-45 keep the most coins passed in a single call; slots 46-48 add coins to a running
    /// total.
    /// </summary>
    public void AddCoins(int coins)
    {
        //from beginning 1
        for(int i=43; i<46; i++)
        {
            if(CheckGameType(i))
            {
                SetAchievValue(i, coins);
            }
        }

        //from beginning 2
        for(int i=46; i<49; i++)
        {
            if(CheckGameType(i))
            {
                AddAchiev(i, coins);
            }
        }
    }

    /// <summary>
    /// Slots 52-54 accumulate cash.
    /// </summary>
    public void AddCash(int cash)
    {
        for(int i=52; i<55; i++)
        {
            if(CheckGameType(i))
            {
                AddAchiev(i, cash);
            }
        }
    }

    /// <summary>
    /// Slots 55-57 keep the best combo.
    /// </summary>
    public void AddCombo(int combo)
    {
        for(int i=55; i<58; i++)
        {
            if(CheckGameType(i))
            {
                SetAchievValue(i, combo);
            }
        }
    }

    /// <summary>
    /// Slots 58-60 keep the largest time value passed in.
    /// </summary>
    public void NoBrakesTime(int time)
    {
        for(int i=58; i<61; i++)
        {
            if(CheckGameType(i))
            {
                SetAchievValue(i, time);
            }
        }
    }

    /// <summary>
    /// Slots 61-62 keep the largest time value passed in.
    /// </summary>
    public void NitroTime(int time)
    {
        for(int i=61; i<63; i++)
        {
            if(CheckGameType(i))
            {
                SetAchievValue(i, time);
            }
        }
    }

    /// <summary>
    /// Without this, SetNearMiss would keep counting from the previous race's totals.
    /// </summary>
    public void ResetOneGameAchievs()
    {
        nearMissOG = 0;
        nearMiss130OG = 0;
        nearMiss160OG = 0;
        nearMiss195OG = 0;
    }

    /// <summary>
    /// Tiers 2-7 map to slots 23-28 with value 1. Tier 1 or any other number changes nothing, and
    /// the play mode is not checked.
    /// </summary>
    public void UnlockTier(int tierNr)
    {
        switch(tierNr)
        {
            case 2: SetAchievValue(23, 1); break;
            case 3: SetAchievValue(24, 1); break;
            case 4: SetAchievValue(25, 1); break;
            case 5: SetAchievValue(26, 1); break;
            case 6: SetAchievValue(27, 1); break;
            case 7: SetAchievValue(28, 1); break;
        }
    }

    /// <summary>
    /// Tiers 1-7 map to slots 29-35, keeping the highest star count for each tier.
    /// </summary>
    public void SetTierStars(int tierNr, int stars)
    {
        switch(tierNr)
        {
            case 1: SetAchievValue(29, stars); break;
            case 2: SetAchievValue(30, stars); break;
            case 3: SetAchievValue(31, stars); break;
            case 4: SetAchievValue(32, stars); break;
            case 5: SetAchievValue(33, stars); break;
            case 6: SetAchievValue(34, stars); break;
            case 7: SetAchievValue(35, stars); break;
        }
    }

    //all stars
    public void SetAllStars(int stars)
    {
        // Slots 36-38 all take the same star total, with no mode check.
        for(int i=36; i<39; i++)
        {
            SetAchievValue(i, stars);
        }
    }

    /// <summary>
    /// Slots 63-65 accumulate distance.
    /// </summary>
    public void AddDistance(int newDistance)
    {
        for(int i=63; i<66; i++)
        {
            if(CheckGameType(i))
            {
                AddAchiev(i, newDistance);
            }
        }
    }
    #endregion

    /// <summary>
    /// The leaderboard index follows the Leaderboard enum. The local best only rises, but the
    /// passed value is submitted whenever the player is signed in and online, even if it is below
    /// the stored best.
    /// </summary>
    public void ReportScore(int leaderboardNum, int value)
    {
        int existingScore = PrefsManager.prefsContainer.leaderboard[leaderboardNum];

        if(value > existingScore)
        {
            PrefsManager.prefsContainer.leaderboard[leaderboardNum] = value;
            PrefsManager.instance.SavePrefs();
        }

        //if logged in - upload to google play
        if(PlayGameServices.isSignedIn() && Application.internetReachability != NetworkReachability.NotReachable)
        {
            PlayGameServices.submitScore(leaderboardBundle[leaderboardNum], (long)value, string.Empty);
        }
    }

    /// <summary>
    /// Queued completions are sent only when the player is signed in and online; otherwise they
    /// stay queued for a later call.
    /// </summary>
    public void ReportLateAchievs()
    {
        if(PlayGameServices.isSignedIn() && Application.internetReachability != NetworkReachability.NotReachable)
        {
            StartCoroutine("ReportLateAchievsCor");
        }
    }

    /// <summary>
    /// Sends one queued unlock per frame. Peek comes before the unlock and Dequeue after it, so the
    /// id stays queued while its unlock is being sent.
    /// </summary>
    IEnumerator ReportLateAchievsCor()
    {
        while(lateAchiev.Count > 0)
        {
            currentAchiev = lateAchiev.Peek();

            PlayGameServices.unlockAchievement(achievBundle[currentAchiev], true);
            lateAchiev.Dequeue();
            yield return 0;
        }

        lateAchiev = new Queue<int>();
        yield return 0;
    }
}
