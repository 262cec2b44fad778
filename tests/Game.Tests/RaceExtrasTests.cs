/*
 * Races with the player car and checks the in-race systems: the police chase, objectives and their
 * stars, boss races, boosts, pause and continues, camera views and tutorials. Most tests go to the
 * boosts screen with World.ToBoosts and start with Boosts.Race, then run the simulation with
 * World.RunUntil or drive with DriveUntil. DriveUntil hands World.Steer a function that picks a
 * target lane each time it is called, dodging traffic, road works and oil. Gc and Car read the
 * current GameController on every access, so they follow a restarted race.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>J34-J38, J40, J41: police, objectives, boss race, boosts, pause and continue, cameras, tutorials.</summary>
public class RaceExtrasTests
{
	/// <summary>
	/// Read anew each time, so a restarted race uses its new controller.
	/// </summary>
	static GameController Gc { get { return GameController.instance; } }
	static PlayerCarControl Car { get { return GameController.instance.playerObj; } }

	/// <summary>Drives as a player would: steers into a free lane when a car or a road work is ahead in its own,
	/// until the condition holds (or that many seconds pass).</summary>
	static bool DriveUntil(Func<bool> done, float seconds, float leave = float.NaN)
	{
		// Colliders with these tags count as obstacles.
		var obstacles = new[] { "TrafficCar", "RoadTrap", "Oil" };
		return World.Steer(() =>
		{
			var x = Car.transform.position.x;
			// The car runs along x; an obstacle counts when its bounds overlap the span from 3
			// behind the car to 70 ahead.
			var blocking = GameObject.FindObjectsOfType<Collider>().Where(c => obstacles.Contains(c.gameObject.tag)
				&& c.bounds.max.x > x - 3 && c.bounds.min.x < x + 70).Select(c => c.bounds).ToList();
			// A lateral position z is free when no obstacle overlaps z ± 1.5 and z is not within 3
			// of leave. A NaN leave fails every comparison, so by default no lane is excluded;
			// with leave 4, z 6 is excluded and z 8 is not.
			Func<float, bool> free = z => !blocking.Any(b => b.min.z < z + 1.5f && b.max.z > z - 1.5f) && !(Math.Abs(z - leave) < 3);
			float target = Car.transform.position.z;
			if (!free(target))
				target = Gc.tracks.Select(l => l.GetCenter()).Where(free).OrderBy(z => Math.Abs(z - target)).DefaultIfEmpty(target).First();
			return target;
		}, done, seconds);
	}

	[Fact]
	public void J34_Radar_starts_the_chase_the_helicopter_hits_and_the_police_catch_the_car()
	{
		using var w = new World();
		World.ToBoosts();
		World.Step("call Boosts.Race");
		Assert.True(World.RunUntil(() => Gc.policeMode, 20), $"x{Car.transform.position.x} z{Car.transform.position.z} v{Car.currentSpeed} over{Gc.gameOver} {Gc.crashType}");          // the radar at x 600, passed at 130 > 80
		// The radar starts the first chase.
		Assert.Equal(1, Gc.policeChase);
		// The chase starts within 5 units of the radar.
		Assert.InRange(Car.transform.position.x, RaceScene.RadarX - 5, RaceScene.RadarX + 5);   // on the radar
		Assert.True(PoliceCar.instance.trackActive);
		Assert.True(DriveUntil(() => Car.empHit, 15), $"x{Car.transform.position.z} v{Car.currentSpeed} over{Gc.gameOver} {Gc.crashType} esc{PoliceCar.instance.escape} can{PoliceCar.instance.canEscape} pm{Gc.policeMode}");             // searched, followed, shot: the rocket stops the car
		// A hit leaves the escape value below 3 with no way out.
		Assert.True(PoliceCar.instance.escape < 3);
		Assert.False(PoliceCar.instance.canEscape);
		Assert.True(World.RunUntil(() => Gc.busted, 10));              // slow: the escape value falls to the catch
		Assert.True(Gc.gameOver && Gc.bustedResult);
		Assert.True(Gc.policeCatch.anim.activeSelf);             // the catch scene plays, then the repair popup
		Assert.True(World.RunUntil(() => Gc.repairPopup.activeSelf, 6));
		// The repair popup marks the run as busted, not crashed.
		Assert.True(Gc.repairIconBusted[0].activeSelf);
		Assert.False(Gc.repairIconCrash[0].activeSelf);
	}

	[Fact]
	public void J34_Leaving_the_crosshair_makes_the_helicopter_miss_and_search_again()
	{
		using var w = new World();
		World.ToBoosts();
		World.Step("call Boosts.Race");
		Assert.True(World.RunUntil(() => Gc.policeMode, 20));
		Assert.True(DriveUntil(() => PoliceCar.instance.shooting, 10));    // the crosshair shrinks over the car
		// Passing the current z as leave forces a move into another lane.
		Assert.True(DriveUntil(() => !PoliceCar.instance.shooting, 4, Car.transform.position.z), $"over{Gc.gameOver} {Gc.crashType}");   // into another lane
		Assert.True(Rocket.instance.gameObject.activeSelf, $"emp{Car.empHit} can{PoliceCar.instance.canEscape} z{Car.transform.position.z} light{PoliceCar.instance.helicopterLight.position} over{Gc.gameOver}");                // the rocket flies to where the light was
		Assert.False(Car.empHit);
		Assert.False(PoliceCar.instance.canEscape);
		Assert.True(Gc.policeMode);
		World.Step("wait 1");
		// A second later the rocket is gone and the car was never hit.
		Assert.False(Rocket.instance.gameObject.activeSelf);
		Assert.False(Car.empHit);
	}

	[Fact]
	public void J35_Objectives_are_measured_starred_and_shown_in_the_pause_window()
	{
		using var w = new World();
		World.ToBoosts();
		World.Step("call Boosts.Race");
		var checker = ConditionsChecker.instance;
		// Stage 0's first objective is a distance.
		Assert.Equal(TracksData.scoreReq.distance, TracksData.instance.stage[0].scoreToBeatReq[0]);
		Assert.True(DriveUntil(() => checker.star[0], 40));       // 500 m driven: the first star
		Assert.True(checker.currentValue[0] >= checker.valueReq[0]);
		// The HUD lights the star and the completion note.
		Assert.True(GameInterface.instance.star[0].activeSelf);
		Assert.True(GameInterface.instance.objectiveCompleted.activeSelf);
		Assert.False(checker.star[1]);
		World.Step("call GameInterface.Pause");
		var pause = PauseWindow.instance;
		Assert.True(pause.gameObject.activeSelf);
		Assert.Equal("500 / 500", pause.currentValue[0].text);   // a star's row shows full
		Assert.Equal(checker.conditionText[1], pause.condition[1].text);
		// Rows read current / required, both through NumbersDivider.
		Assert.Equal(Global.NumbersDivider(checker.currentValue[1]) + " / " + Global.NumbersDivider(checker.valueReq[1]), pause.currentValue[1].text);
		var panel = pause.GetComponentInChildren<ConditionInterface>();
		// A completed objective fills its bar.
		Assert.Equal(1f, panel.conditionBar[0].localScale.x);
		Assert.True(panel.starChecked[0].activeSelf && !panel.starChecked[1].activeSelf);
		// Other bars scale as current over required: 120 of 400 gives 0.3, compared to three
		// decimals.
		Assert.Equal(checker.currentValue[1] / (float)checker.valueReq[1], panel.conditionBar[1].localScale.x, 3);
	}

	[Fact]
	public void J36_Boss_race_grows_the_boss_value_and_resigning_ends_in_the_results()
	{
		using var w = World.Saved(World.Stars(0, 4, save => save["trackUnlocked"][5] = 1));   // tracks 1-5 won before
		MainMap.instance.track[5].SelectTrack();
		World.Step("call BossStageInfo.Race", "wait 3", "call Boosts.Race");
		Assert.True(Global.isBoss);
		var boss = BossRace.instance;
		Assert.True(GameInterface.instance.bossObjectives.activeSelf);
		// The boss target lies within 5% of the first objective, plus 1: a requirement of 1000
		// allows 949 to 1051.
		Assert.InRange(boss.bossEndValue, ConditionsChecker.instance.valueReq[0] * 0.95f - 1, ConditionsChecker.instance.valueReq[0] * 1.05f + 1);
		DriveUntil(() => Gc.gameOver, 20);
		Assert.True(boss.currentBossValue > 0 && boss.currentBossValue <= boss.bossEndValue);
		// The player is first exactly when their value beats the boss value truncated to an
		// integer.
		Assert.Equal(ConditionsChecker.instance.currentValue[0] > (int)boss.currentBossValue, boss.playerFirst);   // the places follow the values
		Assert.True(World.RunUntil(() => Gc.bossRepairPopup.activeSelf, 80));   // crashed or out of fuel: the boss popup
		// In a boss race the boss popup replaces the normal repair popup.
		Assert.False(Gc.repairPopup.activeSelf);
		World.Step("call GameController.TryShowVideo");           // a video continues the boss race too
		// The video continue counts as a continue.
		Assert.Equal(1, Gc.continueCounter);
		Assert.False(Gc.bossRepairPopup.activeSelf);
		Assert.True(World.RunUntil(() => Gc.bossRepairPopup.activeSelf, 80));
		World.Step("call EndGameBoss.Resign");                    // the boss plays out its fuel, then the results
		Assert.True(World.RunUntil(() => ResultWindow2.instance != null, 6));
		Assert.False(Gc.bossRepairPopup.activeSelf);
	}

	[Fact]
	public void J37_Boosts_are_bought_with_gold_cash_or_a_video_and_the_race_reads_them()
	{
		using var w = new World();
		World.ToBoosts();
		int money = PrefsManager.prefsContainer.moneyBalance;
		int gold = PrefsManager.prefsContainer.premiumBalance;
		World.Step("call GamePopupsController.TryToBuyMagnet");   // 3 gold
		Assert.True(Gc.coinMagnetBoost);
		Assert.Equal(gold - 3, PrefsManager.prefsContainer.premiumBalance);
		World.Step("call GamePopupsController.TryToBuyFasterNitroRefill");   // 500 cash
		Assert.True(Gc.fasterNitroRefill);
		Assert.Equal(money - 500, PrefsManager.prefsContainer.moneyBalance);
		World.Step("call GamePopupsController.TryToBuyRandom");  // a video rolls one of the others
		Assert.True(Boosts.instance.locked);
		// The rolled boost is exactly one of the cash multiplier and turbo.
		Assert.True(Gc.cashMultiplier ^ Gc.turbo);
		World.Step("call GamePopupsController.TryToBuyTurbo");   // locked while the roll shows: ignored
		// Gold unchanged means the turbo purchase did nothing.
		Assert.Equal(gold - 3, PrefsManager.prefsContainer.premiumBalance);
		World.Step("wait 3.5");
		Assert.False(Boosts.instance.locked);
		// Once the roll ends the three boosts are active and the panel unlocks.
		Assert.Equal(3, Boosts.instance.activeBoosts);
		World.Step("call Boosts.Race");
		Assert.Equal(3, GameInterface.instance.boostsUsed);
		var car = CarsData.instance.cars[Global.AvailableCarToCar(PrefsManager.prefsContainer.activeCarNr)];
		// With the multiplier the modifier is the car's plus the multiplier value less 1: a car at
		// 1.2 with a value of 2 gives 2.2, without it 1.2.
		Assert.Equal(car.cashModifier + (Gc.cashMultiplier ? BoostsData.instance.cashMultiplierValue - 1 : 0), Gc.cashModifier, 4);
		Assert.True(World.RunUntil(() => UnityEngine.Object.FindObjectsOfType<Coin>().Any(c => c.follow), 20));   // a star in reach is pulled
		Assert.True(World.RunUntil(() => Gc.stars > 0, 2));                                                  // and counted
		// No coin was missed.
		Assert.False(Gc.coinMissed);
	}

	[Fact]
	public void J38_Pause_counts_back_in_and_a_crash_is_continued_by_video_then_declined_into_the_results()
	{
		using var w = new World();
		World.ToBoosts();
		// Records the pause state so the early touch can be shown to change nothing.
		bool waiting = Gc.isPaused;
		World.Step("touch 1072 648", "wait 1");                  // the HUD's pause icon is not shown yet
		Assert.Equal(waiting, Gc.isPaused);
		Assert.False(GameInterface.instance.pauseWindow.activeSelf);
		World.Step("call Boosts.Race", "wait 3", "key Escape");   // the pause key
		Assert.True(Gc.isPaused);
		// Pausing stops time.
		Assert.Equal(0f, Time.timeScale);
		Assert.True(GameInterface.instance.pauseWindow.activeSelf);
		float x = Car.transform.position.x;
		World.Step("wait 1", "key JoystickButton7");              // the pad's Start resumes: 3, 2, 1
		Assert.False(GameInterface.instance.pauseWindow.activeSelf);
		Assert.True(Gc.isPaused);
		// About 1.6 seconds after resume the countdown ends and the car moves on.
		World.Step("wait 1.6");
		Assert.False(Gc.isPaused);
		Assert.True(Car.transform.position.x > x);
		Assert.True(World.RunUntil(() => Gc.repairPopup.activeSelf, 60));   // the middle lane's traffic: a crash
		// Continue prices grow by 5 each time: 5, then 10, then 15 after two continues.
		Assert.Equal("5", Gc.continuePrice.text);
		var timer = Gc.repairPopup.GetComponent<ContinueTimer>();
		Assert.True(timer.videoContinue.activeSelf);
		World.Step("call GameController.TryShowVideo");           // continued by video
		Assert.Equal(1, Gc.continueCounter);
		Assert.True(Gc.videoContinue);
		Assert.False(Gc.repairPopup.activeSelf);
		Assert.False(Gc.gameOver);
		World.Step("wait 2");
		Assert.False(Gc.isPaused);
		// After the video continue the car is driving again.
		Assert.True(Car.currentSpeed > 0);
		Assert.True(World.RunUntil(() => Gc.repairPopup.activeSelf, 90));
		Assert.Equal("10", Gc.continuePrice.text);                 // the price grows per continue
		Assert.False(timer.videoContinue.activeSelf);              // one video continue a run
		int gold = PrefsManager.prefsContainer.premiumBalance;
		World.Step("call GamePopupsController.TryToBuyContinue");   // continued for gold
		Assert.Equal(2, Gc.continueCounter);
		// The gold continue costs exactly the shown 10.
		Assert.Equal(gold - 10, PrefsManager.prefsContainer.premiumBalance);
		World.Step("wait 2");
		Assert.True(World.RunUntil(() => Gc.repairPopup.activeSelf, 90));
		Assert.Equal("15", Gc.continuePrice.text);
		gold = PrefsManager.prefsContainer.premiumBalance;
		World.Step("call GamePopupsController.TryToBuyContinue");   // too little gold: no continue
		// With too little gold the counter stays at 2 and the no-cash popup opens.
		Assert.True(2 == Gc.continueCounter, "gold " + gold);
		Assert.Equal(gold, PrefsManager.prefsContainer.premiumBalance);
		Assert.True(GamePopupsController.instance.popupNoCash.gameObject.activeSelf);
		World.Step("call GamePopupsController.NoCashButtonPopupRight");        // a video for 5 gold
		Assert.Equal(gold + 5, PrefsManager.prefsContainer.premiumBalance);
		Assert.False(GamePopupsController.instance.popupNoCash.gameObject.activeSelf);
		World.Step("wait 6");                                       // the timer runs out: the results
		// The message lists the windows involved if the results fail to appear.
		Assert.True(ResultWindow2.instance != null, $"t{timer.timeText.text} popup{Gc.repairPopup.activeSelf} res{GameInterface.instance.resultWindow.activeSelf} two{GamePopupsController.instance.popupTwoButtons.gameObject.activeSelf} nc{GamePopupsController.instance.popupNoCash.gameObject.activeSelf} shop{GameInterface.instance.shop.activeSelf} anim{Gc.policeCatch.anim.activeSelf}");
		Assert.False(Gc.repairPopup.activeSelf);
	}

	[Fact]
	public void J38_The_pause_windows_options_change_the_steering_and_its_exit_leaves_without_results()
	{
		using var w = new World();
		World.ToBoosts();
		int money = PrefsManager.prefsContainer.moneyBalance;
		// The pause window's options pick tilt with manual acceleration, and Escape returns to the
		// pause window.
		World.Step("call Boosts.Race", "wait 3", "key Escape", "call GameInterface.OpenOptions", "call OptionsPane.SetSteering3", "key Escape");   // tilt, manual
		Assert.False(GameInterface.instance.optionsPane.pane.activeSelf);
		Assert.True(GameInterface.instance.pauseWindow.activeSelf);   // back to the paused race
		World.Step("call GameInterface.Pause", "wait 2");
		Assert.False(Gc.isPaused);
		// The steering change reaches the running car.
		Assert.True(Car.tiltSteering);
		Assert.False(Car.autoAcceleration);                          // the race began on auto
		// Leaving through mode select returns to the menu.
		World.Step("key Escape", "call GameInterface.OpenModeSelect", "wait 3");
		Assert.Equal("NewMainMenu", Engine.ActiveScene);
		Assert.Equal(money, PrefsManager.prefsContainer.moneyBalance);
		// Leaving pays nothing and counts no game.
		Assert.Equal(0, PrefsManager.prefsContainer.gamesPlayed);
	}

	[Fact]
	public void J40_Camera_key_and_button_switch_views_and_the_choice_is_saved()
	{
		using var w = new World();
		World.ToBoosts();
		World.Step("call Boosts.Race", "key C");                 // refused during the launch
		Assert.Equal(1, CamTest.instance.camNum);
		// Once the launch is over, C switches from view 1 to view 2 and the HUD icon follows.
		World.Step("wait 3", "key C", "wait 0.5");
		Assert.Equal(2, CamTest.instance.camNum);
		Assert.True(CamTest.instance.cam2);
		Assert.True(GameInterface.instance.camIcon[1].activeSelf && !GameInterface.instance.camIcon[0].activeSelf);
		World.Step("call CamTest.ChangeCam");
		// The button steps on to view 3, which is saved at once.
		Assert.Equal(3, PrefsManager.prefsContainer.camNum);
		World.Step("key Escape", "call GameInterface.Restart", "wait 3", "call Boosts.Race", "wait 1");   // the next race keeps it
		Assert.Equal(3, CamTest.instance.camNum);
		Assert.True(CamTest.instance.cam3);
		Assert.True(GameInterface.instance.camIcon[2].activeSelf);
		// Five more seconds pass before the restart, which reads view 3 back from the save.
		World.Step("wait 5");
		w.Restart();
		Assert.Equal(3, PrefsManager.prefsContainer.camNum);
	}

	[Fact]
	public void J41_First_run_races_the_tutorial_through_its_steps()
	{
		// The gameplay tutorial parameter starts the first run in the tutorial race on the beach
		// track.
		using var w = World.WithParameters("tutorialGameplay");
		World.PastPolicy();
		Assert.True(Global.tutorial);
		Assert.Equal("beach", Engine.ActiveScene);
		Assert.True(World.RunUntil(() => TutorialController.instance.choseSteeringPopup.activeSelf, 5));   // after the launch
		// The steering choice popup stops time until it is answered.
		Assert.Equal(0f, Time.timeScale);
		World.Step("call TutorialController.SetSteeringKeys", "call TutorialController.HideChooseSteeringPopup");
		var tutorial = TutorialController.instance;
		// Choosing keys and hiding the popup moves the tutorial to step 2.
		Assert.Equal(2, tutorial.step);                           // steer round the obstacle
		Assert.Equal(TextsData.GetText("tutorial_steering_buttons"), tutorial.hintText.text);
		Assert.True(DriveUntil(() => tutorial.step == 3, 20));    // passed: accelerate past a car
		Assert.True(DriveUntil(() => tutorial.step == 4, 30));    // passed: brake
	}

	[Fact]
	public void J41_Garage_tutorial_leads_through_its_steps_and_is_recorded_as_done()
	{
		using var w = World.WithParameters("tutorialGarage", "tutorialCustomize");
		World.PastPolicy();
		World.Step("call MenuController2.ShowGarage", "wait 1");
		var tutorial = GarageTutorial.instance;
		Assert.Equal(1, tutorial.step);                     // the skills hint
		World.Step("call GaragePane.NextCar");              // not yet: the tutorial holds the car
		Assert.Equal(1, tutorial.step);
		// The hint and two Continue calls bring the tutorial to step 4.
		World.Step("call GarageSkillsHints.ShowCarHint1", "call GarageTutorial.Continue", "call GarageTutorial.Continue");
		Assert.Equal(4, tutorial.step);                     // the next-car arrow
		World.Step("call GaragePane.NextCar", "wait 1", "call GarageTutorial.Continue", "call GarageTutorial.Continue");
		// The garage tutorial is saved as done only on its last Continue.
		Assert.Equal(0, PrefsManager.prefsContainer.garageTutorial);
		World.Step("call GarageTutorial.Continue");
		Assert.False(tutorial.isGarageTutorial);
		Assert.Equal(1, PrefsManager.prefsContainer.garageTutorial);
		w.Restart();
		World.ToMap();
		World.Step("call MenuController2.ShowGarage", "wait 1");
		// Once done, the garage tutorial does not come back after a restart.
		Assert.False(GarageTutorial.instance.isGarageTutorial);
		// The customize tutorial runs on its own path, advancing with each Continue and colour or
		// decal change.
		World.Step("key Escape", "call MenuController2.ShowCustomize", "wait 1", "call GarageTutorial.Continue", "call CustomizeController.NextColor",
			"call GarageTutorial.Continue", "call CustomizeController.NextDecal");
		Assert.Equal(12, GarageTutorial.instance.step);          // pick a decal colour
		World.Step("call CustomizeController.NextDecalColor", "call GarageTutorial.Continue", "call CustomizeController.TryBuyDecal",
			"wait 1", "call GarageTutorial.Continue");
		Assert.False(GarageTutorial.instance.isCustomizeTutorial);
		Assert.Equal(1, PrefsManager.prefsContainer.customizeTutorial);
		Assert.Equal(0, CarInfo.Load(CarsData.instance.cars[0]).decal);   // the guide's decal, given free
		// The money is still the starting 2000, so the tutorial's decal purchase cost nothing.
		Assert.Equal(2000, PrefsManager.prefsContainer.moneyBalance);
	}
}
