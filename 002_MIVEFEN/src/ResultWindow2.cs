/*
 * Builds the end-of-race result screen: Start copies the finished run's counters from the game
 * singletons, turns them into a cash reward and a score, credits the cash, and updates saved
 * counters, best scores and leaderboards before filling the TextMesh labels. It then calls
 * CheckCups, which checks the run against the daily goal, the boss goal or three stage goals,
 * saves new bests and animates stars through CollectStar or DailyCompleted. Each star award pushes
 * animDelay later, so the reward-offer windows slide in only after the stars. Start ends by
 * writing one tab-separated line of run statistics to a numbered file. The remaining public
 * methods are button and callback handlers that either credit extra cash based on the money
 * computed in Start or hand navigation to GameInterface.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ResultWindow2 : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start and reset to null in OnDestroy, so reading it before this window starts or
    /// after it is destroyed gives null.
    /// </summary>
    public static ResultWindow2 instance;

    ///////////////////////
    /////star section/////
    //////////////////////
    public SummaryStar summaryStar;
    /// <summary>
    /// One renderer per goal. The stage branch of CheckCups tints indices 0 to 2, the daily branch
    /// only 0 and the boss branch only 1, so stage results need at least three entries.
    /// </summary>
    public SpriteRenderer[] starSprite;
    /// <summary>
    /// Per-goal marks. CheckCups shrinks entry j to 0.4 scale when goal j was already earned in an
    /// earlier run.
    /// </summary>
    public GameObject[] check;

    ///////////////////////
    /////num section/////
    //////////////////////
    public TextMesh[] condition;
    /// <summary>
    /// Each of these row arrays pairs index 0, the raw run value, with index 1, the cash or points
    /// that value earned after the multiplier. Both are filled near the end of Start.
    /// </summary>
    public TextMesh[] nearMissCombo;
    public TextMesh[] over100Distance;
    public TextMesh[] wrongWayDistance;
    public TextMesh[] coins;
    public TextMesh[] maxSpeedDistance;
    public TextMesh[] nearMisses;
    public TextMesh[] overallDistance;
    public TextMesh[] policeChaseBonus;
    public TextMesh[] raceFinishBonus;
    public TextMesh scoreMultiplier;
    public TextMesh rewardMultiplier;
    public TextMesh scorePercentage;
    public TextMesh rewardPercentage;
    /// <summary>
    /// scoreText and reward are walked with the same index up to scoreText.Length, so reward needs
    /// at least as many entries. In daily mode scoreText[0] is later overwritten with the premium
    /// reward.
    /// </summary>
    public TextMesh[] scoreText;
    public TextMesh[] reward;
    public TextMesh premium;
    /// <summary>
    /// Hidden in Start unless the double-money purchase is owned. Both cash handlers show it again.
    /// </summary>
    public GameObject doubledText;

    ///////////////////////
    /////bonus section/////
    //////////////////////
    public GameObject[] stageElements;
    /// <summary>
    /// Daily races show these and hide stageElements, and stage and boss races do the reverse.
    /// </summary>
    public GameObject[] bonusElements;
    public TextMesh scoreTitle;
    public GameObject iconPremium;
    /// <summary>
    /// purchaseWindow and videoWindow start hidden, and only CheckCups shows them, and only when
    /// doubleMoney is 0.
    /// </summary>
    public GameObject purchaseWindow;
    public GameObject videoWindow;
    public TextMesh purchasePrice;
    public SpriteRenderer pointsIcon;
    public Sprite premiumSprite;

    ///////////////////////
    /////boss section//////
    //////////////////////
    public GameObject standardRace;
    /// <summary>
    /// Boss races hide standardRace and show this object instead.
    /// </summary>
    public GameObject bossRace;

    /// <summary>
    /// In boss mode, CheckCups enables exactly one of these two restart buttons, the inactive one
    /// when a new star was earned.
    /// </summary>
    public GameObject restartBtnActive;
    public GameObject restartBtnUnactive;

    /// <summary>
    /// Starts at 1, gains one per 60 units of overallTime and is rounded to one decimal in Start.
    /// </summary>
    float overallTimeMultiplier = 1;
    /// <summary>
    /// Copied from Global.stageBonus. Every cash and score factor here is levelMultiplier - 1 plus
    /// the matching modifier, so a value of 1 leaves the modifier unchanged.
    /// </summary>
    float levelMultiplier = 1;

    /// <summary>
    /// Cash credited for this run, already doubled when the double-money purchase is owned. The
    /// later cash handlers credit multiples of it on top.
    /// </summary>
    int money;
    /// <summary>
    /// moneyBasic and moneyVideo use the same formula as money, but over the Basic and Video
    /// variants of each counter. They are not doubled or credited here.
    /// </summary>
    int moneyBasic;
    int moneyVideo;
    int overTaked;
    int overTakedBasic;
    int overTakedVideo;
    int stars;
    int starsBasic;
    int starsVideo;
    /// <summary>
    /// Each stars10 pickup counts as ten stars, both in the cash sum and in the coin label.
    /// </summary>
    int stars10;
    int stars10Basic;
    int stars10Video;
    /// <summary>
    /// Holds GameController.distanceTravelled truncated to an int, and it feeds
    /// overallTimeMultiplier.
    /// </summary>
    int overallTime;
    int score;
    /// <summary>
    /// True when the double-money purchase is owned or after either cash handler runs. In Start it
    /// decides whether money is doubled before crediting.
    /// </summary>
    bool doubled;
    bool videoDoubled;

    /// <summary>
    /// True only for daily races. It blocks best-score updates in Start and selects the daily
    /// branch of CheckCups.
    /// </summary>
    bool bonus;

    ////////////////////////
    /////star variables//////
    ////////////////////////
    float animDelay = 0.3f;
    /// <summary>
    /// Set by DailyCompleted. Start reads it after CheckCups to choose between showing the premium
    /// reward and showing zero with a retry notification.
    /// </summary>
    bool dailyCompleted;
    /// <summary>
    /// In stage races this counts the goals met in this run, from 0 to 3. In boss races it is set
    /// to 3 when the boss star is collected.
    /// </summary>
    int conditionCompleted;

    /// <summary>
    /// Saved race counter, incremented once per result screen and used to name the statistics file.
    /// </summary>
    int raceNum;

    void OnDestroy()
    {
        // Clearing the static reference stops other scripts from reaching this destroyed window
        // through instance.
        instance = null;
        Destroy(gameObject.GetComponent<Rigidbody>());
        Destroy(gameObject.GetComponent<Collider>());
        Destroy(gameObject);
        Destroy(this);
    }

    void Start ()
    {
        // The singleton is published in Start, so scripts that read instance before this Start
        // runs see null.
        instance = this;


        SoundManager.instance.ResetStarPitch();
        // Both offer windows start hidden, and CheckCups may show them at the end of Start.
        purchaseWindow.SetActive(false);
        videoWindow.SetActive(false);
        if (TutorialController.instance.lateRadarTutorial)
        {
            TutorialController.instance.lateRadarTutorial = false;
        }
        // Any nonzero doubleMoney value counts as owning the purchase. It doubles money below and
        // suppresses the offer windows in CheckCups.
        if (PrefsManager.prefsContainer.doubleMoney != 0)
        {
            doubled = true;
        }
        if (!doubled)
        {
            doubledText.SetActive(false);
        }



        // Three layouts. Daily races count toward dailyPlayed, and boss and stage races toward
        // gamesPlayed. All three add to gamesPlayedSession.
        if(Global.playModeType == Global.PlayModeType.bonus)
        {
            bonus = true;
            for (int i = 0; i < stageElements.Length; i++)
            {
                stageElements[i].SetActive(false);
            }
            for (int i = 0; i < bonusElements.Length; i++)
            {
                bonusElements[i].SetActive(true);
            }
            iconPremium.SetActive(true);
            PrefsManager.prefsContainer.dailyPlayed++;
            PrefsManager.prefsContainer.gamesPlayedSession ++;
        }
        else if(Global.isBoss)
        {
            bonus = false;
            for (int i = 0; i < stageElements.Length; i++)
            {
                stageElements[i].SetActive(true);
            }
            for (int i = 0; i < bonusElements.Length; i++)
            {
                bonusElements[i].SetActive(false);
            }
            // Boss results also hide the first two stage elements, so stageElements must hold at
            // least two entries here.
            stageElements[0].SetActive(false);
            stageElements[1].SetActive(false);
            iconPremium.SetActive(true);
            standardRace.SetActive(false);
            bossRace.SetActive(true);
            PrefsManager.prefsContainer.gamesPlayed ++;
            PrefsManager.prefsContainer.gamesPlayedSession ++;
        }
        else
        {
            bonus = false;
            for (int i = 0; i < stageElements.Length; i++)
            {
                stageElements[i].SetActive(true);
            }
            for (int i = 0; i < bonusElements.Length; i++)
            {
                bonusElements[i].SetActive(false);
            }
            iconPremium.SetActive(true);
            PrefsManager.prefsContainer.gamesPlayed ++;
            PrefsManager.prefsContainer.gamesPlayedSession ++;
        }


        // The counter is read, incremented and written back. The first result ever gets raceNum 1,
        // and each later result gets a new file name.
        raceNum = PlayerPrefs.GetInt("raceNum", 0);
        raceNum++;
        PlayerPrefs.SetInt("raceNum", raceNum);

        // The run totals are copied before any cash or score math, and the math below uses these
        // fields rather than the live singletons.
        overTaked = OverTake.instance.overTaked;
        overTakedBasic = OverTake.instance.overTakedBasic;
        overTakedVideo = OverTake.instance.overTakedVideo;
        stars = GameController.instance.stars;
        starsBasic = GameController.instance.starsBasic;
        starsVideo = GameController.instance.starsVideo;
        stars10 = GameController.instance.stars10;
        stars10Basic = GameController.instance.stars10Basic;
        stars10Video = GameController.instance.stars10Video;
        overallTime = (int)GameController.instance.distanceTravelled;
        // Example: a distance of 100 gives 1 + 100 / 60 = 2.667, scaled to 26.67, converted to 27
        // and divided back to 2.7. Convert.ToInt32 rounds a midpoint to the even neighbour.
        overallTimeMultiplier += overallTime / 60.0f;
        overallTimeMultiplier = System.Convert.ToInt32(overallTimeMultiplier * 10.0f) / 10.0f;
        levelMultiplier = Global.stageBonus;

        // Finish bonuses for the main, Basic and Video tallies. Each is either 0 or cashForFinish
        // and is added into the matching cash sum below.
        int raceFinitBonus = 0;
        int raceFinisBonusBasic = 0;
        int raceFinisBonusVideo = 0;

        // Shifts the last-ten history one slot toward the end, dropping entry 9, before slot 0
        // gets this run's outcome. Counting down from 8 moves each value before it is overwritten.
        // Example: 1,0,1,... becomes 1,1,0,1,... and then slot 0 is set.
        for (int i = 8;i >= 0;i--)
        {
            PrefsManager.prefsContainer.last10finished[i + 1] = PrefsManager.prefsContainer.last10finished[i];
        }

        // A finish is stored as 1 in the history and counted as gamesFinished or, in daily mode,
        // dailyFinished. Any other ending stores 0.
        if (GameController.instance.gasFinished)
        {
            raceFinitBonus += GameParameters.instance.cashForFinish;

            if (Global.playModeType != Global.PlayModeType.bonus)
            {
                PrefsManager.prefsContainer.gamesFinished++;
            }
            else
            {
                PrefsManager.prefsContainer.dailyFinished++;
            }
            PrefsManager.prefsContainer.gamesFinishedSession ++;

            PrefsManager.prefsContainer.last10finished[0] = 1;
        }
        else
        {
            PrefsManager.prefsContainer.last10finished[0] = 0;
        }
        // The Basic and Video finish flags only feed their own bonuses, not the counters or the
        // history.
        if (GameController.instance.gasFinishedBasic)
        {
            raceFinisBonusBasic += GameParameters.instance.cashForFinish;
        }
        if (GameController.instance.gasFinishedVideo)
        {
            raceFinisBonusVideo += GameParameters.instance.cashForFinish;
        }

        //////////////////////////
        /////addCarsPurchases/////
        //////////////////////////

        if(Global.playModeType != Global.PlayModeType.bonus)
        {
            // Outside daily races, counts games per car after mapping the active slot through
            // AvailableCarToCar. The third game on a car above highestActiveCar raises that mark
            // and saves. Example: mapped car 4 with highestActiveCar 2 sets it to 4 when
            // carGames[4] reaches 3.
            PrefsManager.prefsContainer.carGames[Global.AvailableCarToCar(PrefsManager.prefsContainer.activeCarNr)]++;
            if(PrefsManager.prefsContainer.carGames[Global.AvailableCarToCar(PrefsManager.prefsContainer.activeCarNr)] >= 3 && Global.AvailableCarToCar(PrefsManager.prefsContainer.activeCarNr) > PrefsManager.prefsContainer.highestActiveCar)
            {
                PrefsManager.prefsContainer.highestActiveCar = Global.AvailableCarToCar(PrefsManager.prefsContainer.activeCarNr);
                PrefsManager.instance.SavePrefs();
            }
        }
        // Adds this race's boosts to a PlayerPrefs total, starting from 0 when the key is absent.
        PlayerPrefs.SetInt("boostsSessionUsed", PlayerPrefs.GetInt("boostsSessionUsed", 0) + GameInterface.instance.boostsUsed);


        ////calculate harder to fail/////
        if (PrefsManager.prefsContainer.gamesPlayed + PrefsManager.prefsContainer.dailyPlayed >= 10)
        {
            int totalFinishes = 0;
            for (int i = 0; i < 10; i++)
            {
                totalFinishes += PrefsManager.prefsContainer.last10finished[i];
            }
        }
        // Each term is rounded to an int separately and summed with the finish bonus. The sum is
        // then scaled by levelMultiplier - 1 + cashModifier and rounded again. Example: terms
        // summing to 1000 with levelMultiplier 1.5 and cashModifier 1 give 1000 * 1.5 = 1500.
        money = 
            Convert.ToInt32((
            Convert.ToInt32(GameController.instance.distanceTravelled * GameParameters.instance.cashForDistance) + 
            Convert.ToInt32(GameController.instance.cashOverTake) + 
            Convert.ToInt32(overTaked * GameParameters.instance.cashForNearMiss) + 
            Convert.ToInt32(GameController.instance.distanceOver100 * GameParameters.instance.cashForEachMeterOver100Kmh) + 
            Convert.ToInt32(GameController.instance.scoreWrongWay * GameParameters.instance.cashForWrongWay) + 
            Convert.ToInt32((stars + stars10 * 10) * GameParameters.instance.cashForStar) + 
            Convert.ToInt32(GameController.instance.maxSpeedDistance * GameParameters.instance.cashForEachMeterOnMaxSpeed) + 
            Convert.ToInt32(GameController.instance.policeChaseBonus * GameParameters.instance.cashForEscape) +
            raceFinitBonus) * (levelMultiplier - 1 + GameController.instance.cashModifier));
        moneyBasic =
            Convert.ToInt32((
            Convert.ToInt32(GameController.instance.distanceTravelledBasic * GameParameters.instance.cashForDistance) + 
            Convert.ToInt32(GameController.instance.cashOverTakeBasic) + 
            Convert.ToInt32(overTakedBasic * GameParameters.instance.cashForNearMiss) + 
            Convert.ToInt32(GameController.instance.distanceOver100Basic * GameParameters.instance.cashForEachMeterOver100Kmh) + 
            Convert.ToInt32(GameController.instance.scoreWrongWayBasic * GameParameters.instance.cashForWrongWay) + 
            Convert.ToInt32((starsBasic + stars10Basic * 10) * GameParameters.instance.cashForStar) + 
            Convert.ToInt32(GameController.instance.maxSpeedDistanceBasic * GameParameters.instance.cashForEachMeterOnMaxSpeed) + 
            Convert.ToInt32(GameController.instance.policeChaseBonusBasic * GameParameters.instance.cashForEscape) +
            raceFinisBonusBasic) * (levelMultiplier - 1 + GameController.instance.cashModifier));
        moneyVideo =
            Convert.ToInt32((
            Convert.ToInt32(GameController.instance.distanceTravelledVideo * GameParameters.instance.cashForDistance) +
            Convert.ToInt32(GameController.instance.cashOverTakeVideo) +
            Convert.ToInt32(overTakedVideo * GameParameters.instance.cashForNearMiss) +
            Convert.ToInt32(GameController.instance.distanceOver100Video * GameParameters.instance.cashForEachMeterOver100Kmh) +
            Convert.ToInt32(GameController.instance.scoreWrongWayVideo * GameParameters.instance.cashForWrongWay) +
            Convert.ToInt32((starsVideo + stars10Video * 10) * GameParameters.instance.cashForStar) +
            Convert.ToInt32(GameController.instance.maxSpeedDistanceVideo * GameParameters.instance.cashForEachMeterOnMaxSpeed) +
            Convert.ToInt32(GameController.instance.policeChaseBonusVideo * GameParameters.instance.cashForEscape) +
            raceFinisBonusVideo) * (levelMultiplier - 1 + GameController.instance.cashModifier));
        // Doubling happens after the scaling and before crediting, so the balance, the
        // achievements and the reward label all see the doubled value.
        if (doubled)
        {
            money *= 2;
        }

        AchievementsManager.instance.AddCash(money);
        ShopManager.instance.CreditBalance(money);

        // bossGrind is cleared and saved once the balance reaches lockCarPrice. The credit above
        // must come first so this check sees the new cash.
        if(PrefsManager.prefsContainer.bossGrind && ShopManager.instance.GetMoney() >= PrefsManager.prefsContainer.lockCarPrice)
        {
            PrefsManager.prefsContainer.bossGrind = false;
            PrefsManager.instance.SavePrefs();
        }

        // Score uses the points rates, with combo points already summed in scoreOverTake, and is
        // then scaled by levelMultiplier - 1 + pointsModifier. Stars, police chases and finishing
        // add no points.
        score = Convert.ToInt32(
            Convert.ToInt32(GameController.instance.scoreOverTake) +
            Convert.ToInt32(GameController.instance.distanceOver100 * GameParameters.instance.pointsForEachMeterOver100Kmh) +
            Convert.ToInt32(GameController.instance.distanceTravelled * GameParameters.instance.pointsForDistance) +
            Convert.ToInt32(GameController.instance.scoreWrongWay * GameParameters.instance.pointsForWrongWay) +
            Convert.ToInt32(GameController.instance.maxSpeedDistance * GameParameters.instance.pointsForEachMeterOnMaxSpeed));
        score = Convert.ToInt32(score * (levelMultiplier - 1 + GameController.instance.pointsModifier));
        // The per-mode best is kept only outside daily races. Because the test is >=, a tie also
        // rewrites and saves it.
        if(score >= PrefsManager.prefsContainer.best[(int)Global.currentMode] && !bonus)
        {
            PrefsManager.prefsContainer.best[(int)Global.currentMode] = score;
            PrefsManager.instance.SavePrefs();
        }
        AchievementsManager.instance.ReportScore((int)AchievementsManager.Leaderboard.score, score);
        // The combo entry parses the on-screen best combo text, so Convert.ToInt32 throws a
        // FormatException if that label holds anything other than an integer.
        AchievementsManager.instance.ReportScore((int)AchievementsManager.Leaderboard.combo, Convert.ToInt32(GameInterface.instance.bestComboText.text));
        AchievementsManager.instance.ReportScore((int)AchievementsManager.Leaderboard.nearMiss, OverTake.instance.overTaked);
        AchievementsManager.instance.ReportScore((int)AchievementsManager.Leaderboard.distance, Convert.ToInt32(GameController.instance.distanceTravelled));

        // Each lifetime total is read, increased by this run and written back before it is
        // reported.
        int totalScore = PrefsManager.prefsContainer.totalScore;
        totalScore += score;
        PrefsManager.prefsContainer.totalScore = totalScore;
        AchievementsManager.instance.ReportScore((int)AchievementsManager.Leaderboard.totalScore, totalScore);

        int totalNearMisses = PrefsManager.prefsContainer.totalNearMisses;
        // The lifetime near-miss total grows by overTakeSum, not by overTaked.
        totalNearMisses += GameController.instance.overTakeSum;
        PrefsManager.prefsContainer.totalNearMisses = totalNearMisses;
        AchievementsManager.instance.ReportScore((int)AchievementsManager.Leaderboard.totalNearMiss, totalNearMisses);

        int totalDistance = PrefsManager.prefsContainer.totalDistance;
        totalDistance += Convert.ToInt32(GameController.instance.distanceTravelled);
        PrefsManager.prefsContainer.totalDistance = totalDistance;
        AchievementsManager.instance.ReportScore((int)AchievementsManager.Leaderboard.totalDistance, totalDistance);

        AchievementsManager.instance.ReportLateAchievs();

        // Exp is score divided by pointsToExp. Boss stages scale it by bossExpModificator even in
        // daily mode, and only non-boss daily races use dailyExpModificator.
        if (Global.playModeType != Global.PlayModeType.bonus && !TracksData.instance.stage[(int)Global.currentMode].bossRace)
        {
            PlayerLevelController.instance.AddExp(Convert.ToInt32(score / GameParameters.instance.pointsToExp));
        }
        else if (TracksData.instance.stage[(int)Global.currentMode].bossRace)
        {
            PlayerLevelController.instance.AddExp(Convert.ToInt32(score / GameParameters.instance.pointsToExp * GameParameters.instance.bossExpModificator));
        }
        else
        {
            PlayerLevelController.instance.AddExp(Convert.ToInt32(score / GameParameters.instance.pointsToExp * GameParameters.instance.dailyExpModificator));
        }
        // levelUp is set to 1 after every result and saved together with everything changed above.
        PrefsManager.prefsContainer.levelUp = 1;
        PrefsManager.instance.SavePrefs();

        /////////////////
        /////texts///////
        /////////////////

        float scoreModifier = levelMultiplier - 1 + GameController.instance.pointsModifier;
        // These two factors repeat the scaling applied to score and money, so the per-row values
        // below are scaled the same way. Doubling is never applied to the rows.
        float rewardModifier = levelMultiplier - 1 + GameController.instance.cashModifier;

        //level 1
        nearMissCombo[0].text = Global.NumbersDivider(Convert.ToInt32(GameController.instance.overTakeComboSum)); //result window nearmisses combo
        // Index 0 gets the combo total, and index 1 gets the combo points after scoreModifier.
        nearMissCombo[1].text = Global.NumbersDivider(Convert.ToInt32(GameController.instance.scoreOverTake * (scoreModifier)));    //result window nearmisses combo

        // The over-100 row uses the points rate with scoreModifier, as the score formula does.
        over100Distance[0].text = Global.NumbersDivider(Convert.ToInt32(GameController.instance.distanceOver100));                  //result window over100kmh
        over100Distance[1].text = Global.NumbersDivider(Convert.ToInt32(GameController.instance.distanceOver100 * GameParameters.instance.pointsForEachMeterOver100Kmh * scoreModifier));    //result window over100kmh

        wrongWayDistance[0].text = Global.NumbersDivider(Convert.ToInt32(GameController.instance.scoreWrongWay));                //result window wrongway
        // The wrong-way row multiplies the points rate by rewardModifier.
        wrongWayDistance[1].text = Global.NumbersDivider(Convert.ToInt32(GameController.instance.scoreWrongWay * GameParameters.instance.pointsForWrongWay * rewardModifier)); //result window wrongway

        // The coin row shows stars plus ten per stars10, and the cash they earned.
        coins[0].text = Global.NumbersDivider(stars + stars10 * 10);                                                                //result window stars
        coins[1].text = Global.NumbersDivider(Convert.ToInt32((stars + stars10 * 10) * GameParameters.instance.cashForStar * rewardModifier));    //result window stars

        //level2
        maxSpeedDistance[0].text = Global.NumbersDivider(Convert.ToInt32(GameController.instance.maxSpeedDistance));                  //result window maxSpeed
        maxSpeedDistance[1].text = Global.NumbersDivider(Convert.ToInt32(GameController.instance.maxSpeedDistance * GameParameters.instance.cashForEachMeterOnMaxSpeed * rewardModifier));                //result window manSpeed

        // The near-miss and distance rows use the cash rates and rewardModifier, matching the cash
        // formula in Start.
        nearMisses[0].text = Global.NumbersDivider(overTaked);                                                //result window nearmisses
        nearMisses[1].text = Global.NumbersDivider(Convert.ToInt32(overTaked * GameParameters.instance.cashForNearMiss * rewardModifier));                //result window nearmisses

        overallDistance[0].text = Global.NumbersDivider(Convert.ToInt32(GameController.instance.distanceTravelled));                       //result window overall distance
        overallDistance[1].text = Global.NumbersDivider(Convert.ToInt32(GameController.instance.distanceTravelled * GameParameters.instance.cashForDistance * rewardModifier));              //result window overall distance

        policeChaseBonus[0].text = Global.NumbersDivider(GameController.instance.policeChaseBonus);                       //result window polifceboost
        policeChaseBonus[1].text = Global.NumbersDivider(Convert.ToInt32(GameController.instance.policeChaseBonus * GameParameters.instance.cashForEscape * rewardModifier));                //result window police boost

        // The finish row shows a localized success or fail text, and either the scaled finish cash
        // or 0.
        if (GameController.instance.gasFinished)
        {
            raceFinishBonus[0].text = TextsData.GetText("success");
            raceFinishBonus[1].text = Global.NumbersDivider(Convert.ToInt32(GameParameters.instance.cashForFinish * rewardModifier));
        }
        else
        {
            raceFinishBonus[0].text = TextsData.GetText("fail");
            raceFinishBonus[1].text = "0";
        }

        // Every score and reward label pair shows the final score and the credited money.
        for (int i = 0; i < scoreText.Length; i ++)
        {
            scoreText[i].text = Global.NumbersDivider(score);
            reward[i].text = Global.NumbersDivider(money);
        }

        // Shows the score bonus as a percentage above 1. Example: levelMultiplier 1.2 and
        // pointsModifier 1.1 give 20 + 10 = 30, shown as "+ 30 %". A total of 0 or less leaves the
        // label empty.
        if (((levelMultiplier - 1) * 100) + ((GameController.instance.pointsModifier - 1) * 100) > 0)
        {
            scoreMultiplier.text = "+ " + Global.NumbersDivider(Convert.ToInt32(((levelMultiplier - 1) * 100) + (GameController.instance.pointsModifier - 1) * 100)) + " %";
        }
        else
        {
            scoreMultiplier.text = string.Empty;
        }
        // Same idea for cash, using the full factor minus 1. Example: levelMultiplier 1.2 with
        // cashModifier 1.1 gives (1.3 - 1) * 100 = 30.
        if (((levelMultiplier - 1 + GameController.instance.cashModifier) - 1) * 100 > 0)
        {
            rewardMultiplier.text = "+ " + Global.NumbersDivider(Convert.ToInt32(((levelMultiplier - 1 + GameController.instance.cashModifier) - 1) * 100)) + " %";
        }
        else
        {
            rewardMultiplier.text = string.Empty;
        }
        // The percentage labels copy the multiplier text before the daily branch below blanks
        // scoreMultiplier, so scorePercentage keeps the value.
        scorePercentage.text = scoreMultiplier.text;
        rewardPercentage.text = rewardMultiplier.text;

        // Premium counter label: an x followed by coin3Collected.
        premium.text = "x" + GameController.instance.coin3Collected;
        AchievementsManager.instance.SetScore(score);
        AchievementsManager.instance.AddDistance(Convert.ToInt32(GameController.instance.distanceTravelled));

        // CheckCups runs after score, overTaked and the labels are set, because it compares them
        // with the goals and may set dailyCompleted and push animDelay.
        CheckCups();

        // Daily races retitle the first score label as a reward. It shows the stage's premium
        // reward when the goal was met, otherwise 0 plus a retry notification.
        if(Global.playModeType == Global.PlayModeType.bonus)
        {
            pointsIcon.sprite = premiumSprite;
            scoreMultiplier.text = string.Empty;
            scoreTitle.text = TextsData.GetText("result_reward");
            if (dailyCompleted)
            {
                scoreText[0].text = Global.NumbersDivider(DailyRaceData.instance.stage[Convert.ToInt32(Global.currentMode)].reward);
            }
            else
            {
                scoreText[0].text = "0";
                Notifications.SetNotification((int)Global.Notifications.retryDailyRace);
            }
        }

        // One file per result under persistentDataPath, named from raceNum; for example, the fifth
        // result writes dataFinish5.txt.
        string _path = string.Empty;
        _path = Application.persistentDataPath + "/dataFinish" + raceNum + ".txt";

        // Derived values for the log line: combo count as combo points over the per-combo rate,
        // and average speed above 60 as the speed sum over the time spent above 60.
        float overTakeCombo = GameController.instance.scoreOverTake / GameParameters.instance.pointsForNearMissCombo;
        float speed60 = GameController.instance.speedOver60 / GameController.instance.over60Time;

        // A single line of tab-separated run statistics. The car field reads the "car" PlayerPrefs
        // key with default 1 and adds 1, so a stored 1 is written as 2.
        string text = Global.currentMode + 1 + "\t" + (PlayerPrefs.GetInt("car", 1) + 1) + "\t" +                      //11
                          GameController.instance.speedUpgradeNum + "\t" +                                              //12
                          GameController.instance.nitroUpgradeNum + "\t" +                                              //13
                          GameController.instance.tankUpgradeNum + "\t" +                                               //14
                          GameController.instance.coinMagnetBoost + "\t" + GameController.instance.cashMultiplier + "\t" +   //16,15
                          GameController.instance.turbo + "\t" + GameController.instance.fasterNitroRefill + "\t" +     //18,17
                          GameController.instance.totalTime + "\t" + //19
                          overTaked + "\t" + OverTake.instance.maxCombo + "\t" + //21, 20,
                          overTakeCombo + "\t" + OverTake.instance.maxCombo2 + "\t" + OverTake.instance.maxCombo3 + "\t" + //22, 23, 24
                          GameController.instance.maxSpeedDistance + "\t" + GameController.instance.coin4Collected + "\t" + //26, 25
                          GameController.instance.oppDirDistance + "\t" + GameController.instance.distanceOver100 + "\t" + //28, 27
                          GameController.instance.nitroUsedTime + "\t" + stars + "\t" + GameController.instance.coinsGenerated + "\t" + //31, 30, 29
                          GameController.instance.carsGenerated + "\t" + GameController.instance.roadWorkGenerated + "\t" + GameController.instance.oilGenerated + "\t" + //34, 33, 32
                          GameController.instance.policeChase + "\t" + (int)GameController.instance.distancePolice + "\t" + (int)GameController.instance.distanceTravelled + "\t" + speed60 + "\t" + //38, 37, 36, 35,
                          score + "\t" + money + "\t" +
                          GameController.instance.gearSlow[0] + "\t" + GameController.instance.gearSlow[1] + "\t" + GameController.instance.gearSlow[2] + "\t" +
                          GameController.instance.gearSlow[3] + "\t" + GameController.instance.gearSlow[4] + "\t" + GameController.instance.gearSlow[5];
        // Only when a garage pane exists is it asked to re-check whether the next car is
        // affordable, after the money was credited.
        if (GaragePane.instance != null)
        {
            GaragePane.instance.CanAffordNextCar();
        }
        // For boss races, the boss target value is stored in this mode's first requirement slot,
        // index currentMode * 3.
        if (Global.isBoss)
        {
            PrefsManager.prefsContainer.scoreReq[(int)Global.currentMode * 3] = BossRace.instance.bossEndValue;
        }

        // WriteAllText creates or overwrites the file and throws on an IO failure. All rewards and
        // prefs have already been granted and saved by this point.
        System.IO.File.WriteAllText(_path, text);
    }

    /// <summary>
    /// Awards the daily goal: animates star 1 at the current delay, saves dailyCompleted = 1,
    /// credits the stage's premium reward, sets dailyCompleted for Start and reports a win to the
    /// rater. It does not move animDelay itself; each caller in CheckCups adds 0.5 afterwards.
    /// </summary>
    public void DailyCompleted()
    {
        summaryStar.SetStar(1, animDelay);

        PrefsManager.prefsContainer.dailyCompleted = 1;
        PrefsManager.instance.SavePrefs();

        ShopManager.instance.CreditPremiumBalance(DailyRaceData.instance.stage[Convert.ToInt32(Global.currentMode)].reward);
        dailyCompleted = true;
        //check star rate
        MIVEFEN.Rater.Example.Rater.instance.AddGameWin();
    }

    /// <summary>
    /// Checks the run against the current mode's goals in one of three ways: a single daily goal, a
    /// single boss goal shown on star 1, or three stage goals. New bests are saved per slot at
    /// currentMode * 3 + goal, stars animate through CollectStar, and the rater is told of a win, a
    /// plain game or a loss. Finally, if doubleMoney is 0, it shows the offer windows and slides
    /// them in after the star animations.
    /// </summary>
    public void CheckCups()
    {
        int currentScore = 0;
        int currentScore2 = 0;
        int currentScore3 = 0;
        // Daily branch: only goal index 0 is used, and reaching scoreToBeat calls DailyCompleted
        // once.
        if (bonus) //for daily races
        {
            int j = 0;
            bool isComplete = false;

            // scoreToBeatReq chooses which run value is compared. A requirement type with no case
            // leaves currentValue at 0 and completes nothing.
            DailyRaceData.scoreReq scoreReq = DailyRaceData.instance.stage[(int)Global.currentMode].scoreToBeatReq;
            int scoreToBeat = DailyRaceData.instance.stage[(int)Global.currentMode].scoreToBeat;
            int currentValue = 0;
            // Star tint comes from one tier per 15 modes: mode 31 gives floor(31 / 15) = 2, so
            // colors[2].
            starSprite[j].color = TiersData.instance.colors[Mathf.FloorToInt(((int)Global.currentMode) / 15f)];
            switch (scoreReq)
            {
                case DailyRaceData.scoreReq.points:
                    condition[j].text = string.Format(TextsData.GetText("condition_score_desc"), Global.NumbersDivider(scoreToBeat));
                    currentValue = score;
                    if (currentValue >= scoreToBeat && !isComplete)
                    {
                        DailyCompleted();
                        animDelay += 0.5f;
                    }
                    break;
                case DailyRaceData.scoreReq.nearMiss:
                    condition[j].text = string.Format(TextsData.GetText("condition_nearMisses_desc"), Global.NumbersDivider(scoreToBeat));
                    currentValue = overTaked;
                    if (currentValue >= scoreToBeat && !isComplete)
                    {
                        DailyCompleted();
                        animDelay += 0.5f;
                    }
                    break;
                case DailyRaceData.scoreReq.stars:
                    condition[j].text = string.Format(TextsData.GetText("condition_letters_desc"), Global.NumbersDivider(scoreToBeat));
                    // Star goals are measured with coin4Collected, not the stars counter.
                    currentValue = GameController.instance.coin4Collected;
                    if (currentValue >= scoreToBeat && !isComplete)
                    {
                        DailyCompleted();
                        animDelay += 0.5f;
                    }
                    break;
                case DailyRaceData.scoreReq.distance:
                    condition[j].text = string.Format(TextsData.GetText("condition_distance_desc"), Global.NumbersDivider(scoreToBeat));
                    currentValue = (int)GameController.instance.distanceTravelled;
                    if (currentValue >= scoreToBeat && !isComplete)
                    {
                        DailyCompleted();
                        animDelay += 0.5f;
                    }
                    break;
                case DailyRaceData.scoreReq.maxCombo:
                    condition[j].text = string.Format(TextsData.GetText("condition_combo_desc"), Global.NumbersDivider(scoreToBeat));
                    currentValue = (int)OverTake.instance.maxCombo;
                    if (currentValue >= scoreToBeat && !isComplete)
                    {
                        DailyCompleted();
                        animDelay += 0.5f;
                    }
                    break;
            }
            // A daily race whose goal was not met counts as a loss; DailyCompleted counted the win.
            if (!dailyCompleted)
            {
                MIVEFEN.Rater.Example.Rater.instance.AddGameLoose();
            }

            float timePercent = GameController.instance.totalTime;
            float nitroPercent = GameController.instance.nitroUsedTime;
            float collectPercent = stars / System.Convert.ToSingle(GameController.instance.coinsGenerated);
            float overtakePercent = OverTake.instance.overTaked / System.Convert.ToSingle(GameController.instance.carsGenerated + GameController.instance.roadWorkGenerated);
            float scorePercent = System.Convert.ToInt32((currentValue / System.Convert.ToSingle(scoreToBeat)) * 100);
        }
        else if (Global.isBoss)
        {
            // Boss branch: the goal lives in slot currentMode * 3, with bossEndValue as its
            // threshold.
            bool sthCompleted = false;
            float nitroPercent = GameController.instance.nitroUsedTime;
            float collectPercent = stars / System.Convert.ToSingle(GameController.instance.coinsGenerated);
            float overtakePercent = OverTake.instance.overTaked / System.Convert.ToSingle(GameController.instance.carsGenerated + GameController.instance.roadWorkGenerated);
            int currentValue = 0;
            bool true1 = false;

            // Only the stage's first requirement type is used for the boss goal.
            TracksData.scoreReq scoreReq = TracksData.instance.stage[(int)Global.currentMode].scoreToBeatReq[0];
            int scoreToBeat = BossRace.instance.bossEndValue;
            bool empPenalty = (!GameController.instance.gasFinished && !GameController.instance.playerObj.empHit && GameController.instance.bustedResult);
            starSprite[1].color = TiersData.instance.colors[Mathf.FloorToInt(((int)Global.currentMode) / 15f)];
            // A saved best already at or above the target marks the goal as earned: full alpha,
            // true1 and sthCompleted. No new star is collected below in that case.
            if (PrefsManager.prefsContainer.bestScore[(int)Global.currentMode * 3] >= scoreToBeat)
            {
                starSprite[1].color = new Color(starSprite[1].color.r, starSprite[1].color.g, starSprite[1].color.b, 1f);
                true1 = true;
                sthCompleted = true;
            }
            switch (scoreReq)
            {
                case TracksData.scoreReq.points:
                    currentValue = score;
                    // Boss goals need strictly more than the target, so a value equal to
                    // bossEndValue earns nothing. The best is only updated when it is beaten too.
                    if (score > scoreToBeat)
                    {
                        if (score > PrefsManager.prefsContainer.bestScore[(int)Global.currentMode * 3])
                        {
                            PrefsManager.prefsContainer.bestScore[(int)Global.currentMode * 3] = score;
                            if (!true1)
                            {
                                // On a fresh boss star, conditionCompleted is set to 3.
                                CollectStar(1);
                                conditionCompleted = 3; //for boss
                            }
                        }
                    }
                    break;
                case TracksData.scoreReq.nearMiss:
                    currentValue = overTaked;
                    if (overTaked > scoreToBeat)
                    {
                        if (OverTake.instance.overTaked > PrefsManager.prefsContainer.bestScore[(int)Global.currentMode * 3])
                        {
                            PrefsManager.prefsContainer.bestScore[(int)Global.currentMode * 3] = overTaked;
                            if (!true1)
                            {
                                CollectStar(1);
                                conditionCompleted = 3;
                            }
                        }
                    }
                    break;
                case TracksData.scoreReq.stars:
                    currentValue = GameController.instance.coin4Collected;
                    if (GameController.instance.coin4Collected > scoreToBeat)
                    {
                        if (GameController.instance.coin4Collected > PrefsManager.prefsContainer.bestScore[(int)Global.currentMode * 3])
                        {
                            PrefsManager.prefsContainer.bestScore[(int)Global.currentMode * 3] = GameController.instance.coin4Collected;
                            if (!true1)
                            {
                                CollectStar(1);
                                conditionCompleted = 3;
                            }
                        }
                    }
                    break;
                case TracksData.scoreReq.distance:
                    currentValue = (int)GameController.instance.distanceTravelled;
                    if ((int)GameController.instance.distanceTravelled > scoreToBeat)
                    {
                        if ((int)GameController.instance.distanceTravelled > PrefsManager.prefsContainer.bestScore[(int)Global.currentMode * 3])
                        {
                            PrefsManager.prefsContainer.bestScore[(int)Global.currentMode * 3] = (int)GameController.instance.distanceTravelled;
                            if (!true1)
                            {
                                CollectStar(1);
                                conditionCompleted = 3;
                            }
                        }
                    }
                    break;
                case TracksData.scoreReq.maxCombo:
                    currentValue = (int)OverTake.instance.maxCombo;
                    if ((int)OverTake.instance.maxCombo > scoreToBeat)
                    {
                        if ((int)OverTake.instance.maxCombo > PrefsManager.prefsContainer.bestScore[(int)Global.currentMode * 3])
                        {
                            PrefsManager.prefsContainer.bestScore[(int)Global.currentMode * 3] = (int)OverTake.instance.maxCombo;
                            if (!true1)
                            {
                                CollectStar(1);
                                conditionCompleted = 3;
                            }
                        }
                    }
                    break;
                // gears and tbulls goals are both measured with coin4Collected, the same counter
                // as stars.
                case TracksData.scoreReq.gears:
                    currentValue = GameController.instance.coin4Collected;
                    if (GameController.instance.coin4Collected > scoreToBeat)
                    {
                        if (GameController.instance.coin4Collected > PrefsManager.prefsContainer.bestScore[(int)Global.currentMode * 3])
                        {
                            PrefsManager.prefsContainer.bestScore[(int)Global.currentMode * 3] = GameController.instance.coin4Collected;
                            if (!true1)
                            {
                                CollectStar(1);
                                conditionCompleted = 3;
                            }
                        }
                    }
                    break;
                case TracksData.scoreReq.tbulls:
                    currentValue = GameController.instance.coin4Collected;
                    if (GameController.instance.coin4Collected > scoreToBeat)
                    {
                        if (GameController.instance.coin4Collected > PrefsManager.prefsContainer.bestScore[(int)Global.currentMode * 3])
                        {
                            PrefsManager.prefsContainer.bestScore[(int)Global.currentMode * 3] = GameController.instance.coin4Collected;
                            if (!true1)
                            {
                                CollectStar(1);
                                conditionCompleted = 3;
                            }
                        }
                    }
                    break;
            }
            float scorePercent = System.Convert.ToInt32((currentValue / System.Convert.ToSingle(scoreToBeat)) * 100);
            // Saves any new best for the boss slot.
            PrefsManager.instance.SavePrefs();

            // With no new star, the rater gets a plain game or a loss, and a loss also enables the
            // active restart button. With a new star, the rater gets a win and the inactive
            // restart button is shown. CheckCups never resets Global.newStar; it only reads it.
            if (sthCompleted && !Global.newStar)
            {
                MIVEFEN.Rater.Example.Rater.instance.AddGame();
            }
            else if (!sthCompleted && !Global.newStar)
            {
                MIVEFEN.Rater.Example.Rater.instance.AddGameLoose();
                restartBtnActive.SetActive(true);
                restartBtnUnactive.SetActive(false);
            }
            else
            {
                if (Global.newStar)
                {
                    MIVEFEN.Rater.Example.Rater.instance.AddGameWin();
                    restartBtnActive.SetActive(false);
                    restartBtnUnactive.SetActive(true);
                }
                else
                {
                    restartBtnActive.SetActive(true);
                    restartBtnUnactive.SetActive(false);
                }
            }
        }
        else
        {
            // Stage branch: three goals, each in slot currentMode * 3 + j with its own type and
            // threshold. Example: mode 2, goal 1 uses slot 7.
            bool sthCompleted = false;
            float nitroPercent = GameController.instance.nitroUsedTime;
            float collectPercent = stars / System.Convert.ToSingle(GameController.instance.coinsGenerated);
            float overtakePercent = OverTake.instance.overTaked / System.Convert.ToSingle(GameController.instance.carsGenerated + GameController.instance.roadWorkGenerated);
            int currentValue = 0;
            bool empPenalty = (!GameController.instance.gasFinished && !GameController.instance.playerObj.empHit && GameController.instance.bustedResult);

            int scoreToBeat2 = TracksData.instance.stage[(int)Global.currentMode].scoreToBeat[1];
            int scoreToBeat3 = TracksData.instance.stage[(int)Global.currentMode].scoreToBeat[2];
            int scoreToBeat;

            for (int j = 0; j < 3; j++)
            {
                bool cond = false;

                TracksData.scoreReq scoreReq = TracksData.instance.stage[(int)Global.currentMode].scoreToBeatReq[j];
                scoreToBeat = TracksData.instance.stage[(int)Global.currentMode].scoreToBeat[j];
                starSprite[j].color = TiersData.instance.colors[Mathf.FloorToInt(((int)Global.currentMode) / 15f)];
                // A goal counts as earned before this run if its saved best reaches the threshold
                // or its star flag is nonzero. Earned goals get full alpha and a 0.4-scale check
                // mark, and never award a star again.
                if ((PrefsManager.prefsContainer.bestScore[(int)Global.currentMode * 3 + j] >= scoreToBeat) || (PrefsManager.prefsContainer.star[(int)Global.currentMode * 3 + j] != 0))
                {
                    starSprite[j].color = new Color(starSprite[j].color.r, starSprite[j].color.g, starSprite[j].color.b, 1f);
                    check[j].transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
                    cond = true;
                    sthCompleted = true;
                }
                switch (scoreReq)
                {
                    // Stage goals pass at or above the threshold, and each pass increments
                    // conditionCompleted. A star is collected only when the run also beats the
                    // saved best and the goal was not earned before.
                    case TracksData.scoreReq.points:
                        condition[j].text = string.Format(TextsData.GetText("condition_score_desc"), Global.NumbersDivider(scoreToBeat));
                        currentValue = score;
                        if (score >= scoreToBeat)
                        {
                            conditionCompleted++;
                            if (score > PrefsManager.prefsContainer.bestScore[(int)Global.currentMode * 3 + j])
                            {
                                PrefsManager.prefsContainer.bestScore[(int)Global.currentMode * 3 + j] = score;
                                if (!cond)
                                {
                                    CollectStar(j);
                                }
                            }
                        }
                        break;
                    case TracksData.scoreReq.nearMiss:
                        condition[j].text = string.Format(TextsData.GetText("condition_nearMisses_desc"), Global.NumbersDivider(scoreToBeat));
                        currentValue = overTaked;
                        if (overTaked >= scoreToBeat)
                        {
                            conditionCompleted++;
                            if (OverTake.instance.overTaked > PrefsManager.prefsContainer.bestScore[(int)Global.currentMode * 3 + j])
                            {
                                PrefsManager.prefsContainer.bestScore[(int)Global.currentMode * 3 + j] = overTaked;
                                if (!cond)
                                {
                                    CollectStar(j);
                                }
                            }
                        }
                        break;
                    case TracksData.scoreReq.stars:
                        condition[j].text = string.Format(TextsData.GetText("condition_letters_desc"), Global.NumbersDivider(scoreToBeat));
                        currentValue = GameController.instance.coin4Collected;
                        if (GameController.instance.coin4Collected >= scoreToBeat)
                        {
                            conditionCompleted++;
                            if (GameController.instance.coin4Collected > PrefsManager.prefsContainer.bestScore[(int)Global.currentMode * 3 + j])
                            {
                                PrefsManager.prefsContainer.bestScore[(int)Global.currentMode * 3 + j] = GameController.instance.coin4Collected;
                                if (!cond)
                                {
                                    CollectStar(j);
                                }
                            }
                        }
                        break;
                    case TracksData.scoreReq.distance:
                        condition[j].text = string.Format(TextsData.GetText("condition_distance_desc"), Global.NumbersDivider(scoreToBeat));
                        currentValue = (int)GameController.instance.distanceTravelled;
                        if ((int)GameController.instance.distanceTravelled >= scoreToBeat)
                        {
                            conditionCompleted++;
                            if ((int)GameController.instance.distanceTravelled > PrefsManager.prefsContainer.bestScore[(int)Global.currentMode * 3 + j])
                            {
                                PrefsManager.prefsContainer.bestScore[(int)Global.currentMode * 3 + j] = (int)GameController.instance.distanceTravelled;
                                if (!cond)
                                {
                                    CollectStar(j);
                                }
                            }
                        }
                        break;
                    case TracksData.scoreReq.maxCombo:
                        condition[j].text = string.Format(TextsData.GetText("condition_combo_desc"), Global.NumbersDivider(scoreToBeat));
                        currentValue = (int)OverTake.instance.maxCombo;
                        if ((int)OverTake.instance.maxCombo >= scoreToBeat)
                        {
                            conditionCompleted++;
                            if ((int)OverTake.instance.maxCombo > PrefsManager.prefsContainer.bestScore[(int)Global.currentMode * 3 + j])
                            {
                                PrefsManager.prefsContainer.bestScore[(int)Global.currentMode * 3 + j] = (int)OverTake.instance.maxCombo;
                                if (!cond)
                                {
                                    CollectStar(j);
                                }
                            }
                        }
                        break;
                    case TracksData.scoreReq.gears:
                        condition[j].text = string.Format(TextsData.GetText("condition_gears_desc"), Global.NumbersDivider(scoreToBeat));
                        currentValue = GameController.instance.coin4Collected;
                        if (GameController.instance.coin4Collected >= scoreToBeat)
                        {
                            conditionCompleted++;
                            if (GameController.instance.coin4Collected > PrefsManager.prefsContainer.bestScore[(int)Global.currentMode * 3 + j])
                            {
                                PrefsManager.prefsContainer.bestScore[(int)Global.currentMode * 3 + j] = GameController.instance.coin4Collected;
                                if (!cond)
                                {
                                    CollectStar(j);
                                }
                            }
                        }
                        break;
                    case TracksData.scoreReq.tbulls:
                        
                        condition[j].text = string.Format(TextsData.GetText("condition_logos_desc"), Global.NumbersDivider(scoreToBeat));
                        currentValue = GameController.instance.coin4Collected;
                        if (GameController.instance.coin4Collected >= scoreToBeat)
                        {
                            conditionCompleted++;
                            if (GameController.instance.coin4Collected > PrefsManager.prefsContainer.bestScore[(int)Global.currentMode * 3 + j])
                            {
                                PrefsManager.prefsContainer.bestScore[(int)Global.currentMode * 3 + j] = GameController.instance.coin4Collected;
                                if (!cond)
                                {
                                    CollectStar(j);
                                }
                            }
                        }
                        break;
                }
                // Prefs are saved after each goal, so a new best from an earlier goal is stored
                // before the next goal is checked.
                PrefsManager.instance.SavePrefs();
                // Each goal's current value is kept per index for the percentage calculations
                // after the loop.
                if (j == 0)
                {
                    currentScore = currentValue;
                }
                else if (j == 1)
                {
                    currentScore2 = currentValue;
                }
                else if (j == 2)
                {
                    currentScore3 = currentValue;
                }
            }
            // After the loop scoreToBeat holds goal 2's threshold, so it is set back to goal 0's.
            scoreToBeat = TracksData.instance.stage[(int)Global.currentMode].scoreToBeat[0];
            float scorePercent = System.Convert.ToInt32((currentScore / System.Convert.ToSingle(scoreToBeat)) * 100);
            float scorePercent2 = System.Convert.ToInt32((currentScore2 / System.Convert.ToSingle(scoreToBeat2)) * 100);
            float scorePercent3 = System.Convert.ToInt32((currentScore3 / System.Convert.ToSingle(scoreToBeat3)) * 100);
            // Same rater logic as the boss branch, without the restart buttons.
            if (sthCompleted && !Global.newStar)
            {
                MIVEFEN.Rater.Example.Rater.instance.AddGame();
            }
            else if (!sthCompleted && !Global.newStar)
            {
                MIVEFEN.Rater.Example.Rater.instance.AddGameLoose();
            }
            else
            {
                if (Global.newStar)
                {
                    MIVEFEN.Rater.Example.Rater.instance.AddGameWin();
                }
            }
        }
        //star stuff

        if (PrefsManager.prefsContainer.doubleMoney == 0)
        {
            // The logged number comes from its own Random and is unrelated to the draw on the next
            // line.
            print("++++RESULT_CHECK_DOUBLE_WINDOW" + new System.Random().Next(10));
            // Next(10) returns 0 to 9. Values 4 to 9, six in ten, show the video window; values 0
            // to 3 hide it and show the ad plugin's icon instead.
            if (new System.Random().Next(10)>=4)
            {
                videoWindow.SetActive(true);
            }
            else
            {
                //广告 x5
                videoWindow.SetActive(false);
                Adunion4Unity.Instance.ShowVideoIcon("X5", "14", 50, 50, 658, 413, true);
             }
            // The purchase window always appears when doubleMoney is 0, labelled with the store
            // price of the doubleMoney product.
            purchaseWindow.SetActive(true);
            purchasePrice.text = ShopManager.instance.GetPrice(ShopManager.PurchaseType.doubleMoney);
            // The two windows slide 310 units in opposite directions over one second, starting
            // animDelay + 1 seconds in. With two new stars, animDelay is 0.3 + 0.5 + 0.5 = 1.3, so
            // the slide starts at 2.3 seconds.
            iTween.MoveBy(purchaseWindow, iTween.Hash("x", 310f, "time", 1f, "delay", (animDelay + 1)));
            iTween.MoveBy(videoWindow, iTween.Hash("x", -310f, "time", 1f, "delay", (animDelay + 1)));
        }
    }

    /// <summary>
    /// Plays star starNum at the current delay, then pushes the delay 0.5 seconds later so stars
    /// appear one after another at 0.3, 0.8 and 1.3 seconds. It also sets Global.newStar, which
    /// selects the win path for the rater in CheckCups. Saving the best is left to the caller.
    /// </summary>
    public void CollectStar(int starNum)
    {
        summaryStar.SetStar(starNum, animDelay);
        animDelay += 0.5f;
        Global.newStar = true;
    }
    /// <summary>
    /// Credits money a second time, so the run pays 2 * money in total, matching the labels; the
    /// money field itself is left unchanged. The offer windows appear only when doubleMoney is 0,
    /// in which case money was not doubled in Start. Both offer windows are hidden.
    /// </summary>
    public void ShowDoubleCash()
    {
        doubledText.SetActive(true);
        doubled = true;
        videoDoubled = true;
        purchaseWindow.SetActive(false);
        videoWindow.SetActive(false);
        ShopManager.instance.CreditBalance(money);

        string textTex = "Congratulations on getting  double cash !!!";
        Adunion4Unity.Instance.Toast(textTex);

        // The loop is bounded by scoreText.Length but writes reward, so reward must be at least as
        // long.
        for (int i = 0; i < scoreText.Length; i++)
        {
            reward[i].text = Global.NumbersDivider(2 * money);
        }
    }
    /// <summary>
    /// Button handler that hands leaving to the garage over to GameInterface.
    /// </summary>
    public void GoToGarage()
    {
        print("ResultWindow2_GoToGarage退出");
        GameInterface.instance.OpenGarage();
    }

    /// <summary>
    /// Button handler that hands mode selection over to GameInterface.
    /// </summary>
    public void GoToModeSelect()
    {
        GameInterface.instance.OpenModeSelect();
    }

    /// <summary>
    /// Button handler that hands restarting over to GameInterface.
    /// </summary>
    public void RestartGame()
    {
        GameInterface.instance.Restart();
    }
    /// <summary>
    /// Hands the video request to GameController. Nothing is credited or changed in this window
    /// here.
    /// </summary>
    public void TryShowVideo()
    {
        print("++resultWindow2__tryshowvideo");
        GameController.instance.TryShowVideo();
    }
    /// <summary>
    /// Credits 4 * money on top of the earlier credit, so the balance gains 5 * money in total,
    /// matching the label, which shows 5 * money. videoWindow is left as it is here.
    /// </summary>
    public void ShowfiveCash()
    {
        string textTex = "Congratulations on getting  five times cash !!!";
        Adunion4Unity.Instance.Toast(textTex);

        // This overwrites the first TextMesh under doubledText and shows it.
        doubledText.SetActive(true);
        doubledText.GetComponentInChildren<TextMesh>().text = "Cash X5!";
        print("+++++++++++ShowFivetext==" + doubledText.GetComponentInChildren<TextMesh>().text);
        doubled = true;
        videoDoubled = true;
        purchaseWindow.SetActive(false);
        ShopManager.instance.CreditBalance(4 * money);
        for (int i = 0; i < scoreText.Length; i++)
        {
            reward[i].text = Global.NumbersDivider(5 * money);
        }
    }
}
