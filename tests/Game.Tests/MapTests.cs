/*
 * Exercises the menu's progress systems: achievements and leaderboards, map pins and tier locks,
 * boss and daily races, player levels and promo keys. Some tests begin from a fresh World and pass
 * the policy; others build a save with World.Saved and World.Stars so the map opens already
 * advanced. Restart followed by ToMap checks what was persisted, and Pin reads MainMap's
 * zero-based track array, so Pin(15) is the sixteenth track.
 */
using System;
using System.Linq;
using UnityEngine;
using Prime31;
using Xunit;

/// <summary>J15-J20: achievements, the map and its stages, boss and daily races, player level, promo keys.</summary>
public class MapTests
{
	static TrackPin Pin(int nr) { return MainMap.instance.track[nr]; }

	[Fact]
	public void J15_Achievement_unlocks_reach_play_games_and_its_reward_is_claimed_once()
	{
		using var w = new World();
		World.PastPolicy();
		AchievementsManager.instance.SetSpeedAchiev(130);         // as the race reports the top speed
		// Reporting a top speed of 130 unlocks the first achievement on Play Games.
		Assert.Contains("ACHIEVEMENT_ID_0", PlayGameServices.unlockedAchievements);
		World.Step("call MenuController2.ShowLeaderboards");
		Assert.Equal(1, PlayGameServices.leaderboardsShown);
		// The restart rebuilds the achievement pane from the saved status.
		w.Restart();
		World.ToMap();
		World.Step("call MenuController2.ShowAchievements");
		var box = AchievementsPane.instance.achievementBox[0];
		// Status 1 is an unlocked achievement with its reward unclaimed; after the claim and a
		// restart the test expects 2.
		Assert.Equal(1, box.status);
		Assert.True(box.rewardButton.activeSelf);
		var gold = PrefsManager.prefsContainer.premiumBalance;
		World.Step("call AchievementBox[AchievementBox0].ClaimReward", "call AchievementBox[AchievementBox0].ClaimReward");   // the second: hidden
		// The balance grew by exactly one prize, so the second claim paid nothing.
		Assert.Equal(gold + AchievementsData.instance.prize[0], PrefsManager.prefsContainer.premiumBalance);
		// The top belt shows the balance formatted through NumbersDivider.
		Assert.Equal(Global.NumbersDivider(PrefsManager.prefsContainer.premiumBalance), UpperBelt.instance.premium.text);
		Assert.False(box.rewardButton.activeSelf);
		Assert.False(AchievementsManager.instance.newAchiev);
		w.Restart();
		World.ToMap();
		World.Step("call MenuController2.ShowAchievements");
		Assert.Equal(2, AchievementsPane.instance.achievementBox[0].status);
		Assert.False(AchievementsPane.instance.achievementBox[0].rewardButton.activeSelf);
	}

	[Fact]
	public void J15_Scores_are_kept_but_not_sent_while_signed_out()
	{
		using var w = new World();
		World.PastPolicy();
		// The best score is kept: 900 then 400 leaves 900 in slot 3 of the local leaderboard
		// array.
		AchievementsManager.instance.ReportScore((int)AchievementsManager.Leaderboard.distance, 900);
		AchievementsManager.instance.ReportScore((int)AchievementsManager.Leaderboard.distance, 400);
		Assert.Equal(900, PrefsManager.prefsContainer.leaderboard[3]);
		// While signed out nothing reaches Play Games.
		Assert.Empty(PlayGameServices.submittedScores);
	}

	[Fact]
	public void J16_A_selected_pin_opens_its_stage_and_Race_loads_the_loading_scene_for_its_map()
	{
		using var w = new World();
		World.PastPolicy();
		// A fresh save has only pin 0 open and selected.
		Assert.False(Pin(0).locked);
		Assert.True(Pin(1).locked);
		Assert.Equal(0, MainMap.instance.activePin);
		World.Step(World.TouchPin(0));                          // pin 0, already selected: the second tap
		Assert.True(MenuController2.instance.stageInfo.activeSelf);
		MenuController2.instance.stageInfo.GetComponent<StageInfo>().Race();   // its Race button
		Engine.Frame(1f / 60f);
		Assert.Equal("loader_scene", Engine.ActiveScene);
		// The mode is set from the stage: 0 for pin 0, and the boss test shows 5 for pin 5.
		Assert.Equal(0f, Global.currentMode);
		// scoreToBeat2 is the stage's second target, scoreToBeat[1].
		Assert.Equal(TracksData.instance.stage[0].scoreToBeat[1], Global.scoreToBeat2);
		Assert.Equal(Global.SceneType.postapoDay, Global.sceneType);
		Assert.False(Global.isBoss);
		Assert.Equal("Postapo_day_export", Global.sceneToLoad);
		// Starting a race records the current player level, 1 on a fresh save.
		Assert.Equal(1, PlayerLevelController.instance.lastLvl);
	}

	[Fact]
	public void J16_A_star_won_on_the_gate_track_unlocks_the_next_tier()
	{
		// tracks 1-14 starred earlier; the race on track 15 (the gate) was won before this launch
		using var w = World.Saved(World.Stars(0, 13, save =>
		{
			// Index 14 is track 15, the gate of the second tier.
			save["trackUnlocked"][14] = 1;
			save["bestScore"][14 * 3] = 100000;
		}));
		Assert.True(Global.tier2Unlocked);
		// World.Stars(0, 13) stars tracks 0 to 13, fourteen in all, and the gate race adds the
		// fifteenth.
		Assert.Equal(15, Global.stars[0]);
		Assert.Contains("ACHIEVEMENT_ID_23", PlayGameServices.unlockedAchievements);
		Assert.Equal(1, PrefsManager.prefsContainer.star[14 * 3]);   // the new star is marked saved
		Assert.False(Pin(15).locked);
		Assert.Equal(15, MainMap.instance.activePin);                 // the newest track gets the selection
		Assert.Equal(15, PrefsManager.prefsContainer.highestLevel);
		Assert.Equal(1, PrefsManager.prefsContainer.trackUnlocked[15]);   // its unlock plays once
		// the active car (tier I) does not fit tier II: a second tap shows the no-car popup
		Pin(15).SelectTrack();
		// SelectTrack on the already selected pin acts as the second tap.
		Assert.False(MenuController2.instance.stageInfo.activeSelf);
		Assert.True(MenuController2.instance.popupTwoButtons.gameObject.activeSelf);
		// suggestedCar counts from 1 and recommendetCar from 0, so a suggestion of 3 is stored as
		// 2.
		Assert.Equal(TracksData.instance.stage[15].suggestedCar - 1, MenuController2.instance.recommendetCar);
	}

	[Fact]
	public void J16_Without_a_star_on_the_gate_track_the_tier_stays_locked()
	{
		using var w = World.Saved(World.Stars(0, 13));
		// Fourteen stars meet the star requirement, yet without a star on track 15 the tier stays
		// shut.
		Assert.Equal(14, Global.stars[0]);
		Assert.False(Global.tier2Unlocked);
		Assert.True(Pin(15).locked);
		var tierLock = MainMap.instance.tierLock[1];
		Assert.True(tierLock.starsCheck.activeSelf);              // enough stars
		Assert.False(tierLock.completePreviousCheck.activeSelf);  // but the gate track is missing
		Assert.True(tierLock.lockObj.activeSelf);
	}

	[Fact]
	public void J17_Boss_stage_with_the_right_car_races_as_a_boss()
	{
		// Tracks 0 to 4 are starred and pin 5 newly unlocked, so it becomes the selected pin; it
		// is a boss stage.
		using var w = World.Saved(World.Stars(0, 4, save => save["trackUnlocked"][5] = 1));
		Assert.True(Pin(5).isBossRace);
		Assert.Equal(5, MainMap.instance.activePin);
		Pin(5).SelectTrack();
		Assert.True(MenuController2.instance.bossStageInfo.activeSelf);
		// HaveCarPopup shows because the owned car fits this boss stage.
		Assert.True(UnityEngine.Object.FindObjectOfType<BossStageInfo>().HaveCarPopup.activeSelf);
		World.Step("call BossStageInfo.Race");
		Assert.True(Global.isBoss);
		Assert.Equal(5f, Global.currentMode);
		Assert.Equal("tokyo_lights_04", Global.sceneToLoad);       // stage 6 is on map 6
	}

	[Fact]
	public void J17_Boss_stage_without_its_car_sends_to_the_garage()
	{
		// Pin 10 is a boss stage whose car the fresh save does not own.
		using var w = World.Saved(World.Stars(0, 9, save => save["trackUnlocked"][10] = 1));
		Pin(10).SelectTrack();
		var boss = UnityEngine.Object.FindObjectOfType<BossStageInfo>();
		Assert.True(boss.NoCarPopup.activeSelf);
		Assert.False(boss.HaveCarPopup.activeSelf);
		World.Step("call BossStageInfo.GoToGarage");
		Assert.False(MenuController2.instance.bossStageInfo.activeSelf);
		Assert.Equal(-1, MenuController2.instance.recommendetCar);  // handed to the garage
		Assert.True(GaragePane.instance.pane.activeSelf);
	}

	[Fact]
	public void J18_Daily_race_picks_the_tier_race_and_starts_it_once_a_day()
	{
		using var w = new World();
		World.PastPolicy();
		// On a fresh save the daily button invites a start.
		Assert.Equal(TextsData.GetText("button_daily_goNow"), DailyRaceController.instance.dailyText.text);
		World.Step("call DailyRaceController.TryStartDaily");
		var nr = DailyRaceController.instance.loadTrackNr;
		// InRange is inclusive and the bound uses integer division: with 28 daily stages the track
		// must be 0 to 4.
		Assert.InRange(nr, 0, DailyRaceData.instance.stage.Length / 7);
		Assert.Equal(Global.PlayModeType.bonus, Global.playModeType);
		Assert.Equal(DailyRaceData.instance.stage[nr].reward, Global.dailyReward);
		Assert.True(MenuController2.instance.stageInfo.activeSelf);
		MenuController2.instance.stageInfo.GetComponent<StageInfo>().Race();   // its Race button
		Engine.Frame(1f / 60f);
		// Starting the race stamps lastDaily but leaves dailyCompleted at 0 until the race is won.
		Assert.Equal(0, PrefsManager.prefsContainer.dailyCompleted);
		Assert.NotEqual("", PrefsManager.prefsContainer.lastDaily);
		Assert.NotEmpty(Global.sceneToLoad);
		w.Restart();
		World.Step("wait 4");
		World.ToMap();
		// back within the retry time: a countdown, and the button does nothing
		Assert.Matches(@"^\d\d:\d\d:\d\d$", DailyRaceController.instance.dailyText.text);
		World.Step("call DailyRaceController.TryStartDaily");
		Assert.False(MenuController2.instance.stageInfo.activeSelf);
	}

	[Fact]
	public void J18_A_completed_daily_race_waits_for_the_next_day()
	{
		using var w = World.Saved(save =>
		{
			// A daily race completed now keeps the button on its completed text.
			save["lastDaily"] = DateTime.Now.ToString();
			save["dailyCompleted"] = 1;
		});
		Assert.Equal(TextsData.GetText("button_daily_completed"), DailyRaceController.instance.dailyText.text);
		World.Step("call DailyRaceController.TryStartDaily");
		Assert.False(MenuController2.instance.stageInfo.activeSelf);
	}

	[Fact]
	public void J19_Exp_levels_the_player_up_and_the_popup_pays_the_levels_gold()
	{
		using var w = new World();
		World.PastPolicy();
		var levels = PlayerLevelController.instance;
		levels.SaveCurrentLevel();                                 // as a race starts
		// Adding exactly levelLock[3] lifts a level 1 player to level 4.
		levels.AddExp(levels.levelLock[3]);                        // as the result window pays exp: level 4
		Assert.Equal(4, Global.playerLevel);
		var gold = PrefsManager.prefsContainer.premiumBalance;
		MenuController2.instance.ShowLevelUp();                    // as the menu does on return
		// The popup needs time to appear before its reward text can be read.
		World.Step("wait 3");
		var popup = MenuController2.instance.levelUp.GetComponent<LevelUpPopup>();
		// The reward sums premiumCoins for each level gained: going from 1 to 4 adds entries 1, 2
		// and 3.
		Assert.Equal((levels.premiumCoins[1] + levels.premiumCoins[2] + levels.premiumCoins[3]).ToString(), popup.rewardText.text);
		World.Step("call LevelUpPopup.Collect");
		Assert.Equal(gold + levels.premiumCoins[1] + levels.premiumCoins[2] + levels.premiumCoins[3], PrefsManager.prefsContainer.premiumBalance);
		Assert.Equal(Global.NumbersDivider(PrefsManager.prefsContainer.premiumBalance), UpperBelt.instance.premium.text);
		Assert.False(MenuController2.instance.levelUp.activeSelf);
		w.Restart();                                               // the belt shows the saved level, cash and gold
		Assert.Equal("4", UpperBelt.instance.levelNr.text);
		// Exp exactly at a level's threshold shows an empty level bar.
		Assert.Equal(0f, UpperBelt.instance.levelBar.transform.localScale.x);
		Assert.Equal(Global.NumbersDivider(PrefsManager.prefsContainer.premiumBalance), UpperBelt.instance.premium.text);
		Assert.Equal(Global.NumbersDivider(PrefsManager.prefsContainer.moneyBalance), UpperBelt.instance.money.text);
	}

	/// <summary>
	/// Opens the key popup, starts entry, types the key on the touch keyboard, then waits 0.2
	/// seconds so the key is checked before the test reads the result.
	/// </summary>
	static void EnterKey(string key)
	{
		World.Step("call FreeCarPane.ShowNewKeyPopup", "call PromoKeyPopup.EnterNewKey", "call TouchScreenKeyboard.Type " + key, "wait 0.2");
	}

	[Fact]
	public void J20_Three_promo_keys_give_the_free_car()
	{
		using var w = new World();
		World.PastPolicy();
		World.Step("call MenuController2.ShowFreeCar", "call PromoKeyPopup.GeneratePlayerKey");
		var popup = PromoKeyPopup.instance;
		// The player's own key is five digits or lowercase letters.
		Assert.Matches("^[0-9a-z]{5}$", popup.playerPublicKeyText.text);
		Assert.False(FreeCarPane.instance.carOwned);
		EnterKey("000av");
		Assert.Equal(1, PrefsManager.prefsContainer.usedKeys);
		Assert.Equal(TextsData.GetText("popupTitle_promoKey_correctKey"), popup.errorTitle.text);
		World.Step("key Escape");                                  // closes the message
		EnterKey("0013a");
		EnterKey("00av0");
		// Each accepted key adds one to usedKeys; the third gives the car.
		Assert.Equal(3, PrefsManager.prefsContainer.usedKeys);
		Assert.Equal(TextsData.GetText("popupTitle_promoKey_carReceived"), popup.errorTitle.text);
		// freeCarID counts from 1, car indexes from 0.
		var car = GameParameters.instance.freeCarID - 1;
		Assert.True(CarInfo.Load(CarsData.instance.cars[car]).available);
	}

	[Fact]
	public void J20_Own_used_and_invalid_keys_are_refused()
	{
		using var w = new World();
		World.PastPolicy();
		World.Step("call MenuController2.ShowFreeCar", "call PromoKeyPopup.GeneratePlayerKey");
		var popup = PromoKeyPopup.instance;
		// Entering the player's own key is refused with its own message.
		EnterKey(popup.playerPublicKeyText.text);
		Assert.Equal(TextsData.GetText("popupTitle_promoKey_ownKey"), popup.errorTitle.text);
		EnterKey("ab#de");                                         // a sign no key holds
		Assert.Equal(TextsData.GetText("popupTitle_promoKey_wrongKey"), popup.errorTitle.text);
		// Well-formed but not a valid key.
		EnterKey("12345");
		Assert.Equal(TextsData.GetText("popupTitle_promoKey_wrongKey"), popup.errorTitle.text);
		// The first entry is accepted and the repeat is refused as used, so usedKeys stays 1.
		EnterKey("000av");
		EnterKey("000av");
		Assert.Equal(TextsData.GetText("popupTitle_promoKey_keyUsed"), popup.errorTitle.text);
		Assert.Equal(1, PrefsManager.prefsContainer.usedKeys);
		// Own, invalid, unknown and reused keys each count as a wrong entry: four in all.
		Assert.Equal(4, PlayerPrefs.GetInt("freeCarWrongKeys"));
	}
}
