using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>J27-J33, J39: the race from its start to the results and back to the menu.</summary>
public class RaceTests
{
	/// <summary>The STAGES table with the first stage's columns edited.</summary>
	static string Stage1(string table, Action<string[]> edit)
	{
		var rows = table.Split('\n');
		var stage = rows[1].Split('\t');
		edit(stage);
		rows[1] = string.Join("\t", stage);
		return string.Join("\n", rows);
	}

	/// <summary>The boosts pane reached as a player does, then its Race.</summary>
	static void StartRace()
	{
		World.ToBoosts();
		World.Step("call Boosts.Race");
	}

	static GameInterface Hud { get { return GameInterface.instance; } }
	static PlayerCarControl Car { get { return GameController.instance.playerObj; } }
	static TurnButton Turn(TurnButton.TurnSide side) { return UnityEngine.Object.FindObjectsOfType<TurnButton>().First(b => b.turnSide == side); }

	/// <summary>Steers with the turn buttons towards z for up to that many seconds.</summary>
	static void SteerTo(float z, float seconds = 2f)
	{
		World.Steer(() => z, () => Math.Abs(Car.transform.position.z - z) < 0.3f, seconds);
		World.Step("wait 0.5");
	}

	/// <summary>
	/// Drives as a player after the wanted pickups, steering with the turn buttons, until the condition holds: keeps a lane
	/// clear of traffic and road works ahead, takes the next pickup's lane when it is clear up to it, else waits beside it
	/// at the line (so a coin just past a road work is reached as the work ends).
	/// </summary>
	static bool ChasePickups(Func<MonoBehaviour, bool> wanted, Func<bool> done, float seconds)
	{
		var gc = GameController.instance;
		Func<int, float> mid = l => gc.tracks[l].GetCenter();
		int lane = 1;
		World.Steer(() =>
		{
			float x = Car.transform.position.x, look = 20 + Car.currentSpeed * 0.6f;
			var blocks = UnityEngine.Object.FindObjectsOfType<BoxCollider>().Where(b => b.enabled && b.gameObject.activeInHierarchy
				&& b.gameObject.layer == RaceScene.TrafficLayer && b.tag != "Player" && b.bounds.max.x > Car.carCollider.bounds.min.x - 0.3f).Select(b => b.bounds).ToArray();
			Func<int, float, bool> clear = (l, to) => !blocks.Any(b => b.min.x < to && b.max.z > mid(l) - 2.2f && b.min.z < mid(l) + 2.2f);
			var next = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().Where(m => wanted(m) && m.transform.position.x > x + 2).OrderBy(m => m.transform.position.x).FirstOrDefault();
			int want = next == null ? -1 : Enumerable.Range(0, 4).OrderBy(l => Math.Abs(mid(l) - next.transform.position.z)).First();
			float target;
			if (want >= 0 && clear(want, next.transform.position.x + 1)) target = mid(lane = want);
			else
			{
				if (!clear(lane, x + look)) lane = Enumerable.Range(0, 4).Where(l => clear(l, x + look)).OrderBy(l => Math.Abs(l - lane)).DefaultIfEmpty(lane).First();
				target = mid(lane);
				if (want >= 0 && Math.Abs(want - lane) == 1) target = (mid(lane) + mid(want)) / 2 + Math.Sign(mid(lane) - mid(want));
			}
			return target;
		}, () => done() || gc.gameOver, seconds);
		return done();
	}

	[Fact]
	public void J27_Race_starts_from_the_stage_through_the_boosts_pane_and_launches_the_active_car()
	{
		using var w = new World();
		World.ToBoosts();
		Assert.Equal("Postapo_day_export", Engine.ActiveScene);   // stage 1 is on map 1
		Assert.True(GameController.instance.isPaused);            // the boosts pane waits
		Assert.Null(Car);
		World.Step("call Boosts.Race");
		var data = CarsData.instance.cars[Global.AvailableCarToCar(PrefsManager.prefsContainer.activeCarNr)];
		Assert.StartsWith(data.name, Car.name);
		Assert.Equal(data.tankCapacity, GameController.instance.startMaxTime);
		Assert.True(GameController.instance.starting);
		Assert.Equal(GameController.instance.startCar.transform, Car.transform.parent);
		World.Step("wait 2.5");
		Assert.False(GameController.instance.starting);          // launched: on its own wheels
		Assert.Null(Car.transform.parent);
		Assert.True(Car.currentSpeed >= GameParameters.instance.speedOnStart);
		Assert.Equal(Global.wordSize, WordProgress.instance.word.Length);
		Assert.True(World.RunUntil(() => GameController.instance.carsGenerated > 0, 5));
	}

	[Fact]
	public void J28_Touch_buttons_steer_brake_and_fire_nitro_with_auto_acceleration()
	{
		using var w = new World();
		StartRace();
		World.Step("wait 3");
		float speed = Car.currentSpeed;
		World.Step("wait 1");
		Assert.True(Car.currentSpeed > speed);                    // buttons_auto: it accelerates alone
		Assert.False(Hud.throttleButton.gameObject.activeSelf);
		World.Touch(Turn(TurnButton.TurnSide.right));
		World.Step("wait 0.3");
		Assert.True(Car.turnValue > 0);
		Assert.True(Car.transform.position.z < -0.3f);           // right is towards lane 3
		World.Touch(Hud.brakeButtons[0]);
		World.Step("wait 0.5");
		Assert.Equal(0f, Car.turnValue);                          // released: the wheel returns
		speed = Car.currentSpeed;
		World.Step("wait 1");
		Assert.True(Car.currentSpeed < speed - 5);
		Assert.True(Car.brakesUsed);
		World.Touch(GameController.instance.nitroBtn);
		World.Step("wait 0.5");
		World.Touch();
		Assert.True(GameController.instance.nitro);
		Assert.True(GameController.instance.nitroTime < Car.nitroTime);
		Assert.True(GameController.instance.nitroUsedTime > 0.4f);
	}

	[Fact]
	public void J28_Tilt_steers_and_pad_keys_drive_as_chosen_in_the_options()
	{
		using var w = new World();
		World.Step("key Escape", "wait 10", "call MenuController2.ShowOptions", "call OptionsPane.SetSteering3");   // tilt, manual
		StartRace();
		World.Step("wait 3");
		Assert.True(Hud.throttleButton.gameObject.activeSelf);
		Assert.False(Hud.turnButtons[0].activeSelf);
		float speed = Car.currentSpeed;
		World.Step("wait 1");
		Assert.True(Car.currentSpeed < speed);                    // manual: no throttle, it coasts
		Input.gyro.gravity = new Vector3(0, 0.3f, 0);            // tilted left
		World.Touch(Hud.throttleButton);
		World.Step("wait 0.5");
		Assert.True(Car.transform.position.z > 0.3f);            // to the left, up to the barrier
		Assert.True(Car.isThrottleOn);

		using var w2 = new World();
		Input.SetJoystickNames("pad");
		World.Step("key Escape", "wait 10", "call MenuController2.ShowOptions", "call OptionsPane.SetSteering5");   // pad, manual
		StartRace();
		World.Step("wait 3");
		Input.SetKey(KeyCode.JoystickButton9, true);             // throttle
		Input.SetAxis("Horizontal", 1);
		speed = Car.currentSpeed;
		World.Step("wait 1");
		Assert.True(Car.currentSpeed > speed);
		Assert.True(Car.transform.position.z < -0.3f);
		Input.SetKey(KeyCode.JoystickButton9, false);
		Input.SetKey(KeyCode.JoystickButton8, true);             // brake
		World.Step("wait 0.5");
		Assert.True(Car.isBrakesOn);
		Input.SetKey(KeyCode.JoystickButton8, false);
		Input.SetAxis("Horizontal", 0);
	}

	[Fact]
	public void J29_Traffic_spawns_ahead_in_lanes_drives_and_is_removed_behind()
	{
		using var w = new World();
		StartRace();
		World.Step("wait 6");
		var gc = GameController.instance;
		var cars = UnityEngine.Object.FindObjectsOfType<TrafficCar>().Where(c => c.isCar).ToArray();
		Assert.NotEmpty(cars);
		var centers = gc.tracks.Select(t => t.GetCenter()).ToArray();
		var first = cars.OrderBy(c => c.transform.position.x).First();
		Assert.Contains(centers, z => Math.Abs(z - first.transform.position.z) < 0.2f);
		Assert.True(first.transform.position.x > Car.transform.position.x);
		Assert.True(gc.carCount <= gc.trafficCarLimit);
		float x = first.transform.position.x;
		World.Step("wait 0.5");
		Assert.True(first.transform.position.x > x);             // it drives on
		// a car the player overtakes goes once 16 behind, and with it its place in the count
		var seen = new System.Collections.Generic.Dictionary<TrafficCar, float>();
		bool removedBehind = false;
		int counted = gc.carCount;
		for (float t = 0; t < 40 && !removedBehind && !gc.gameOver; t += 1f / 60f)
		{
			foreach (var c in UnityEngine.Object.FindObjectsOfType<TrafficCar>().Where(c => c.isCar)) seen[c] = c.carCollider.bounds.max.x;
			counted = gc.carCount;
			Engine.Frame(1f / 60f);
			removedBehind = seen.Any(kv => kv.Key == null && Car.carCollider.bounds.min.x - kv.Value > 15.9f);
		}
		Assert.True(removedBehind, "x" + Car.transform.position.x);
		Assert.True(gc.carCount < counted);
	}

	[Fact]
	public void J30_J39_Crash_ends_the_run_into_the_repair_popup_and_the_results_pay_out_then_back_to_the_menu()
	{
		using var w = new World();
		StartRace();
		int money = PrefsManager.prefsContainer.moneyBalance;
		Assert.True(World.RunUntil(() => GameController.instance.gameOver, 60));   // on the middle line traffic gets hit
		var gc = GameController.instance;
		Assert.Contains(gc.crashType, new[] { "traffic", "roadwork", "police_traffic", "police_roadwork" });
		Assert.Equal(0f, Car.currentSpeed);
		Assert.Equal(1, PlayerPrefs.GetInt("deadCount"));
		Assert.NotNull(gc.carCamera.GetComponent<Shake>());
		World.Step("wait 1.2");
		Assert.True(gc.repairPopup.activeSelf);
		Assert.True(gc.isPaused);
		// declined: the results
		World.Step("call GameController.FinishGame", "wait 1");
		var result = ResultWindow2.instance;
		Assert.NotNull(result);
		int distance = (int)gc.distanceTravelled;
		int expected = (int)Math.Round((Math.Round(gc.distanceTravelled * 0.1) + Math.Round(gc.cashOverTake) + OverTake.instance.overTaked * 10
			+ Math.Round(gc.distanceOver100 * 0.05) + (gc.stars + gc.stars10 * 10) * 5 + Math.Round(gc.maxSpeedDistance * 0.1)) * gc.cashModifier);
		Assert.Equal(money + expected, PrefsManager.prefsContainer.moneyBalance);
		Assert.Equal(Global.NumbersDivider(expected), result.reward[0].text);
		Assert.True(PrefsManager.prefsContainer.best[0] > 0);
		Assert.Equal(distance, PrefsManager.prefsContainer.totalDistance);
		Assert.Equal(1, PrefsManager.prefsContainer.gamesPlayed);
		Assert.Equal(0, PrefsManager.prefsContainer.gamesFinished);   // a crash is no finish
		// the game rolls its video offer: the x5 icon (touched), else the x2 video window; a second try pays nothing
		bool five = AndroidDevice.AdSdk.shownIcon?.imgName == "X5";
		string offer = five ? "touch 380 250" : "call ResultWindow2.TryShowVideo";
		World.Step(offer, "wait 1", offer, "wait 1");
		Assert.Equal(money + (five ? 5 : 2) * expected, PrefsManager.prefsContainer.moneyBalance);
		Assert.Equal(Global.NumbersDivider((five ? 5 : 2) * expected), result.reward[0].text);
		Assert.True(result.doubledText.activeSelf);                  // its caption
		if (five) Assert.Equal("Cash X5!", result.doubledText.GetComponent<TextMesh>().text);
		World.Step("call ResultWindow2.GoToModeSelect", "wait 3");
		Assert.Equal("NewMainMenu", Engine.ActiveScene);
		Assert.Equal(money + (five ? 5 : 2) * expected, PrefsManager.prefsContainer.moneyBalance);
	}

	/// <summary>Places an instance of the scene's own traffic prefab (a generator entry) that gap ahead of the player in its lane, at that speed.</summary>
	static TrafficCar Place(GameObject prefab, float gap, float speed, bool backward = false)
	{
		var gc = GameController.instance;
		int lane = gc.GetPlayerTrack();
		var car = UnityEngine.Object.Instantiate(prefab).GetComponent<TrafficCar>();
		car.trackIndex = lane;
		car.backward = backward;
		car.currentSpeed = car.maxSpeed = speed;
		float half = car.carCollider.bounds.size.x / 2;
		car.transform.position = new Vector3(Car.carCollider.bounds.max.x + gap + half, car.transform.position.y, gc.tracks[lane].GetCenter());
		return car;
	}

	[Fact]
	public void J30_A_same_way_car_is_bumped_below_60_even_steering_on_throttle_and_crashed_into_at_80()
	{
		using var w = new World();
		World.Step("key Escape", "wait 10", "call MenuController2.ShowOptions", "call OptionsPane.SetSteering1");   // buttons, manual throttle
		StartRace();
		World.Step("wait 3");
		var gc = GameController.instance;
		SteerTo(gc.tracks[1].GetCenter());
		World.Touch(Hud.brakeButtons[0]);
		Assert.True(World.RunUntil(() => Car.currentSpeed < 45, 5));
		World.Touch(Hud.throttleButton, Turn(TurnButton.TurnSide.right));
		var slow = Place(TrafficGenerator.instance.trafficCars[0], 1.5f, 10);
		float speed = 0, turn = 0;
		Assert.True(World.RunUntil(() => { if (!Car.removingTrafficCar) { speed = Car.currentSpeed; turn = Car.turnValue; } return Car.removingTrafficCar; }, 2));
		World.Touch();
		Assert.True(speed < 60 && turn > 0.25f);                  // under 60 even a throttled swerve only bumps
		Assert.False(gc.gameOver);                                 // pushed along behind it, steering locked
		Assert.Same(slow, Car.removingCar);
		Assert.False(Car.canTurn);
		World.Step("wait 2");
		Assert.True(slow == null);                                 // the bumped car is gone
		Assert.True(Car.canTurn);
		Assert.False(gc.gameOver);
		SteerTo(gc.tracks[1].GetCenter());
		World.Touch(Hud.throttleButton, gc.nitroBtn);
		Assert.True(World.RunUntil(() => Car.currentSpeed >= 85, 10));
		World.Touch(Hud.throttleButton);
		var fast = Place(TrafficGenerator.instance.trafficCars[0], 2, Car.currentSpeed - 20);
		Assert.True(World.RunUntil(() => gc.gameOver, 2));
		World.Touch();
		Assert.Equal("traffic", gc.crashType);
		Assert.Equal(0f, Car.currentSpeed);
		World.Step("wait 0.1");
		Assert.True(fast.transform.position.y > 0);                // thrown up by the hit
	}

	[Fact]
	public void J30_Oil_slows_the_car_once_without_a_crash_and_an_oncoming_car_crashes_even_slow()
	{
		using var w = new World(boot: false);
		// stage 1 played two-way: lanes 0 and 1 carry oncoming traffic
		w.Table("STAGES.txt", t => Stage1(t, stage => stage[2] = "twoWay"));
		Program.Boot(w.DataPath, 7);
		StartRace();
		World.Step("wait 3");
		var gc = GameController.instance;
		var tg = TrafficGenerator.instance;
		SteerTo(gc.tracks[2].GetCenter());
		var oil = Place(tg.trafficCars[tg.trafficCars.Length - 1], 2, 0);
		float speed = Car.currentSpeed;
		Assert.True(World.RunUntil(() => { if (oil.carCollider.enabled) speed = Car.currentSpeed; return !oil.carCollider.enabled; }, 2));
		Assert.False(gc.gameOver);
		float kept = 1 - (1 - Car.oilBrakingMain) * (Car.oilBraking != 0 ? Car.oilBraking : 1);
		Assert.InRange(Car.currentSpeed, speed * kept - 1, speed * kept + 1);
		Assert.True(Car.currentSpeed < speed * 0.8f);
		World.Touch(Hud.brakeButtons[0]);
		Assert.True(World.RunUntil(() => Car.currentSpeed < 50, 5));
		World.Touch();
		SteerTo(gc.tracks[1].GetCenter(), 1);
		Assert.True(gc.tracks[1].backward);
		Place(tg.trafficCars[0], 10, 30, backward: true);
		speed = Car.currentSpeed;
		Assert.True(World.RunUntil(() => { if (!gc.gameOver) speed = Car.currentSpeed; return gc.gameOver; }, 2));
		Assert.True(speed < 60);                                   // slow enough to bump a same-way car
		Assert.Equal("traffic", gc.crashType);
	}

	[Fact]
	public void J31_Near_misses_score_build_combos_and_refill_nitro()
	{
		using var w = new World();
		StartRace();
		World.Step("wait 3");
		World.Touch(GameController.instance.nitroBtn);                 // spend some nitro first
		World.Step("wait 1.5");
		World.Touch();
		World.Step("wait 0.2");
		World.Touch(GameController.instance.nitroBtn);
		World.Step("wait 0.2");
		World.Touch();
		float nitro = GameController.instance.nitroTime;
		// the middle line passes the cars of lanes 1 and 2 a hand's breadth away
		Assert.True(World.RunUntil(() => OverTake.instance.overTaked > 0, 30));
		var gc = GameController.instance;
		Assert.False(gc.gameOver);
		Assert.Equal(50 * gc.overTakeComboSum, gc.scoreOverTake);
		Assert.Equal(5 * gc.overTakeComboSum, gc.cashOverTake);
		Assert.True(OverTake.instance.overTakingTime > 0);        // the combo window is open
		Assert.True(gc.nitroTime >= nitro + 0.5f);
		Assert.Equal("1", Hud.bestComboText.text);
	}

	[Fact]
	public void J32_Fuel_runs_out_into_the_repair_popup_and_distance_stats_add_up()
	{
		using var w = new World();
		StartRace();
		World.Step("wait 3");
		var gc = GameController.instance;
		float fuel = gc.gameTime;
		World.Step("wait 2");
		Assert.Equal(fuel - 2, gc.gameTime, 1);
		var distance = Math.Round((Car.transform.position.x - gc.startPlayerCarPosition) / 2);   // the car moves on after the count
		Assert.InRange(gc.distanceTravelled, distance - 1, distance);
		// slow below traffic speed: no new traffic, fuel burns out
		World.Touch(Hud.brakeButtons[0]);
		Assert.True(World.RunUntil(() => gc.repairPopup.activeSelf, 70));
		World.Touch();
		Assert.True(gc.gameTime <= 0);
		Assert.True(gc.gasFinished);
		Assert.True(gc.repairIconTimeout[0].activeSelf);
		Assert.False(gc.repairIconCrash[0].activeSelf);
		Assert.Equal(gc.startMaxTime, gc.totalTime, 0);            // the whole tank was driven
		int money = PrefsManager.prefsContainer.moneyBalance;
		World.Step("call GameController.FinishGame", "wait 1");    // declined: the results pay
		Assert.True(PrefsManager.prefsContainer.moneyBalance > money);
		money = PrefsManager.prefsContainer.moneyBalance;
		World.Step("wait 11");                                      // and save after the quiet time
		Assert.Contains("\"moneyBalance\":" + money + ",", PlayerPrefs.GetString("PrefsV1"));
	}

	[Fact]
	public void J33_Stars_are_collected_by_steering_through_them()
	{
		using var w = new World();
		StartRace();
		World.Step("wait 3");
		Assert.True(ChasePickups(m => m is Coin c && c.tag == "Coin" && !c.collected, () => GameController.instance.stars >= 2, 25));
		Assert.Equal(GameController.instance.stars, GameController.instance.starsBasic);
	}

	[Fact]
	public void J33_Letters_advance_the_word_and_premium_coins_credit_gold()
	{
		using var w = new World(boot: false);
		// stage 1 asks for a 3-letter word (req3) and its road works carry premium coins (coin2Chance, coin3Chance)
		w.Table("STAGES.txt", t => Stage1(t, stage => { stage[7] = "word"; stage[8] = "3"; stage[24] = "100"; stage[30] = "100"; }));
		Program.Boot(w.DataPath, 7);
		StartRace();
		var gc = GameController.instance;
		int gold = PrefsManager.prefsContainer.premiumBalance;
		Assert.True(ChasePickups(m => m is Coin c && c.tag == "Coin3" && !c.collected || m is FloatingLetter l && !l.collected,
			() => gc.coin3Collected > 0 && gc.coin4Collected > 0, 30));
		Assert.Equal(gold + gc.coin3Collected, PrefsManager.prefsContainer.premiumBalance);
		World.Step("wait 1.5");
		var word = WordProgress.instance.word;                    // the word's first letter lit, the rest still dim
		Assert.Equal(3, word.Length);
		Assert.True(word[0].GetComponent<Renderer>().material.GetFloat("_EffectAmount") < 0.2f);
		Assert.Equal(50f, word[0].transform.localScale.x);
		Assert.Equal(1f, word[1].GetComponent<Renderer>().material.GetFloat("_EffectAmount"));
	}
}
