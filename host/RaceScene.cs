using System;
using UnityEngine;
using static SceneKit;

/// <summary>
/// The eight race scenes share one builder: the road, the player's side and the traffic here;
/// police, boss, boosts, pause, cameras and tutorial set up in RaceScene.Extras.cs.
/// The road runs along +x; the four lanes lie side by side in z, lane 0 (the left, highest z) to
/// lane 3, each LaneWidth wide, their lines at z 8.2, 4.1, 0, -4.1, -8.2 (the player starts at
/// x 10, z 0). Traffic, road works and the player car are on layer 9 (the layer the spawn and
/// look-ahead rays test); the HUD is on layer 5 before the interface camera, far below the road.
/// </summary>
public static partial class RaceScene
{
	public const float LaneWidth = 4.1f;
	public const int TrafficLayer = 9, UiLayer = 5;
	/// <summary>Where the HUD hangs: the interface camera looks along +z at it.</summary>
	public static readonly Vector3 HudOrigin = new Vector3(0, -1000, 0);
	/// <summary>Prefabs wait far behind the start, so a spawn the generator does not place is gone at once.</summary>
	static readonly Vector3 parked = new Vector3(-1000, 0, 0);

	public static void Build()
	{
		// references the code fills itself while the race runs
		foreach (var f in new[] { "GameController.playerObj", "OverTake.overTakingCar", "OverTake.overTakingTrap",
			"OverTake.overTakingTrapColldier", "PlayerCarControl.removingCar" })
			Leave.Add(f);
		Sizes["FloatingLetter.letters"] = 9;
		Sizes["GameController.gearSlow"] = 6;

		var cam = Obj("MainCamera", null, typeof(Camera), typeof(CarCamera), typeof(CamTest));
		cam.tag = "MainCamera";
		var carCamera = cam.GetComponent<CarCamera>();
		carCamera.curve = Linear();
		cam.GetComponent<CamTest>().carCamera = carCamera;
		var ui = Obj("InterfaceCamera", null, typeof(Camera), typeof(TouchManager));
		ui.layer = UiLayer;
		ui.transform.position = HudOrigin + new Vector3(0, 0, -10);
		var uiCam = ui.GetComponent<Camera>();
		uiCam.orthographic = true;
		uiCam.orthographicSize = 5;
		Obj("EngineSound", null, typeof(EngineSoundController));

		BuildRoad();
		BuildHud();
		foreach (var t in new[] { typeof(ConditionsChecker), typeof(OverTake) })
			Obj(t.Name, null, t);
		var result = Hidden("ResultWindow", null, typeof(ResultWindow2));
		var results = result.GetComponent<ResultWindow2>();
		results.doubledText = Obj("doubledText", result.transform, typeof(MeshRenderer), typeof(TextMesh));
		results.videoWindow = Hidden("VideoWindow", result.transform);   // the x2 video offer
		Tap<GameButton>("Video", results.videoWindow.transform, results, "TryShowVideo");
		foreach (var method in new[] { "GoToModeSelect", "GoToGarage", "RestartGame" })
			Tap<GameButton>(method, result.transform, results, method);
		Pending<GameInterface>().resultWindow = result;
		SummaryStars(result.transform);
		PlayerCars();
		BuildExtras();
		Finish();
	}

	/// <summary>The results' stars: the huge stars and check marks drawn, the sparkles with their particles.</summary>
	static void SummaryStars(Transform window)
	{
		var stars = Obj("SummaryStar", window, typeof(SummaryStar)).GetComponent<SummaryStar>();
		stars.scaleClass = Obj("ScaleClass", stars.transform, typeof(ScaleClass)).GetComponent<ScaleClass>();
		stars.starParticle1 = Obj("StarParticle1", stars.transform, typeof(ParticleSystem));
		stars.starParticle2 = Obj("StarParticle2", stars.transform, typeof(ParticleSystem));
		stars.starParticle3 = Obj("StarParticle3", stars.transform, typeof(ParticleSystem));
		stars.gameStarHuge1 = Obj("GameStarHuge1", stars.transform, typeof(MeshRenderer));
		stars.gameStarHuge2 = Obj("GameStarHuge2", stars.transform, typeof(MeshRenderer));
		stars.gameStarHuge3 = Obj("GameStarHuge3", stars.transform, typeof(MeshRenderer));
		stars.gameCheck = new GameObject[3];
		for (int i = 0; i < 3; i++)
			stars.gameCheck[i] = Obj("GameCheck" + i, stars.transform, typeof(MeshRenderer));
	}

	/// <summary>A curve from (0,0) to (1,1).</summary>
	static AnimationCurve Linear()
	{
		return new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
	}

	/// <summary>GameController with its lanes, start car and pickups; TrafficGenerator with its prefabs.</summary>
	static void BuildRoad()
	{
		var gc = Add<GameController>("GameController");
		gc.startCurve = Linear();
		gc.carCamera = Pending<CarCamera>();
		var road = Obj("Road", null).transform;
		gc.tracks = new GameController.Track[4];
		for (int i = 0; i < 4; i++)
		{
			float left = 2 * LaneWidth - i * LaneWidth;
			gc.tracks[i] = new GameController.Track
			{
				leftLine = Line("Lane" + i + "Left", road, left),
				rightLine = Line("Lane" + i + "Right", road, left - LaneWidth)
			};
		}
		// the launch carries the car on startCar, facing +x like the car (its local z is the road)
		gc.startCar = Obj("StartCar", null);
		gc.startCar.transform.rotation = Quaternion.Euler(0, 90, 0);
		gc.coin = Pickup("Coin", "Coin", typeof(Coin));
		gc.coin.GetComponent<Coin>().magnetAvailable = true;   // the star the magnet pulls (its box is off then)
		gc.canister = Pickup("canister", "Fuel", typeof(Coin));
		gc.coin4 = Pickup("Coin4", "Coin4", typeof(FloatingLetter));
		gc.coin4Gear = Pickup("Coin4Gear", "Coin4", typeof(Coin4));
		gc.coin4Tbulls = Pickup("Coin4Tbulls", "Coin4", typeof(Coin4));

		var tg = Add<TrafficGenerator>("TrafficGenerator");
		tg.trafficCars = new[] { Car("Car0", 90, 4.4f), Car("Car1", 100, 4.4f), Car("Car2", 80, 4.4f), Car("Truck", 70, 9f), Oil() };
		tg.policeTraffic = new[] { tg.trafficCars[0], tg.trafficCars[1], tg.trafficCars[3], Oil() };
		tg.roadWorksOld = new[] { Trap("RoadWorksOld", 6) };
		tg.oneLaneBlockLong = new[] { Trap("OneLaneBlockLong", 20) };
		tg.oneLaneBlockLongMidL = new[] { Trap("OneLaneBlockLongMidL", 20) };
		tg.oneLaneBlockLongMidR = new[] { Trap("OneLaneBlockLongMidR", 20) };
		tg.oneLaneBlockShort = new[] { Trap("OneLaneBlockShort", 4) };
		tg.twoLanes = new[] { Trap("TwoLanes", 8, 2) };
		tg.twoLanesS = new[] { Trap("TwoLanesS", 8, 2) };
		tg.twoLanesShort = new[] { Trap("TwoLanesShort", 4, 2) };
		tg.roadWorkL = new[] { Trap("RoadWorkL", 2) };
		tg.roadWorkR = new[] { Trap("RoadWorkR", 2) };
		// roadWorkM: the long barrier pieces, then the three short ones
		tg.roadWorkM = new[] { Piece("BarrierLong0", 6), Piece("BarrierLong1", 6), Piece("BarrierShort0", 2), Piece("BarrierShort1", 2), Piece("BarrierShort2", 2) };
		tg.roller = Piece("Roller", 2);
		tg.policeTrap = new[] { Trap("PoliceTrap", 3) };
		tg.policeTrapLong = new[] { Trap("PoliceTrapLongR", 12), Trap("PoliceTrapLongL", 12) };
		tg.coin2 = Pickup("Coin2", "Coin2", typeof(Coin));
		tg.coin3 = Pickup("Coin3", "Coin3", typeof(Coin));
	}

	static Transform Line(string name, Transform road, float z)
	{
		var t = Obj(name, road).transform;
		t.position = new Vector3(0, 0, z);
		return t;
	}

	/// <summary>A pickup prefab: tagged, a box the car runs into, spinning on its own script.</summary>
	static GameObject Pickup(string name, string tag, Type script)
	{
		return Prefab(() =>
		{
			var go = new GameObject(name);
			go.tag = tag;
			go.transform.position = new Vector3(parked.x, 1, 0);
			go.AddComponent<BoxCollider>().size = new Vector3(1.5f, 1.5f, 1.5f);
			go.AddComponent(script);
			return go;
		});
	}

	/// <summary>A traffic car (TrafficCar on a rigid box, layer 9, facing +x) of that top speed and length.</summary>
	static GameObject Car(string name, float maxSpeed, float length)
	{
		return Prefab(() =>
		{
			var go = Body(name, "TrafficCar", length, 2f);
			go.AddComponent<Rigidbody>().useGravity = false;
			var car = go.AddComponent<TrafficCar>();
			car.carCollider = go.GetComponent<BoxCollider>();
			car.maxSpeed = maxSpeed;
			car.acceleration = 10;
			car.breakPower = 40;
			car.wheelObjs = new Transform[0];
			car.secondTexture = new Texture[0];
			car.coinSpotF = new Transform[0];
			car.coinSpotB = new Transform[0];
			car.bodyMat = Child(go.transform, "Body", typeof(MeshRenderer)).GetComponent<MeshRenderer>();
			car.carBodys = new Renderer[] { car.bodyMat };
			return go;
		});
	}

	/// <summary>An oil patch: the last traffic entry (a standing TrafficCar that is no car, so it counts and uncounts like one).</summary>
	static GameObject Oil()
	{
		return Prefab(() =>
		{
			var go = Body("Oil", "Oil", 3f, 3f);
			var oil = go.AddComponent<TrafficCar>();
			oil.isCar = false;
			oil.key = -1;
			oil.carCollider = go.GetComponent<BoxCollider>();
			oil.wheelObjs = new Transform[0];
			oil.secondTexture = new Texture[0];
			oil.carBodys = new Renderer[0];
			oil.coinSpotF = new Transform[0];
			oil.coinSpotB = new Transform[0];
			return go;
		});
	}

	/// <summary>A road work of that length over one or two lanes: RoadTrap, its box, a coin spot before and after.</summary>
	static GameObject Trap(string name, float length, int lanes = 1)
	{
		return Prefab(() =>
		{
			var go = Body(name, "RoadTrap", length, LaneWidth * lanes - 0.6f);
			// a two-lane work stands over its lane and the next (lower z)
			go.GetComponent<BoxCollider>().center = new Vector3((lanes - 1) * LaneWidth / 2, 0, 0);
			var trap = go.AddComponent<RoadTrap>();
			trap.collider = new Collider[] { go.GetComponent<BoxCollider>() };
			trap.coinSpotF = new[] { Spot(go, "CoinSpotF", -length / 2) };
			trap.coinSpotB = new[] { Spot(go, "CoinSpotB", length / 2) };
			return go;
		});
	}

	/// <summary>A barrier piece (or the roller) that SetBarriers lines up behind a side road work.</summary>
	static GameObject Piece(string name, float length)
	{
		return Prefab(() => Body(name, "RoadTrap", length, LaneWidth - 0.6f));
	}

	static Transform Spot(GameObject owner, string name, float x)
	{
		var t = Child(owner.transform, name).transform;
		t.position = new Vector3(parked.x + x, 0, 0);
		return t;
	}

	/// <summary>A box on the traffic layer, length along x (the object faces +x: yaw 90, local z forward).</summary>
	static GameObject Body(string name, string tag, float length, float width)
	{
		var go = new GameObject(name);
		go.tag = tag;
		go.layer = TrafficLayer;
		go.transform.position = parked;
		go.transform.rotation = Quaternion.Euler(0, 90, 0);
		go.AddComponent<BoxCollider>().size = new Vector3(width, 1.5f, length);
		return go;
	}

	/// <summary>
	/// The player's cars, loaded by FirstStart from Prefabs/PlayerCars2/&lt;CARS name&gt; (Car_44 in the
	/// daily race): PlayerCarControl with its body, glass, lights and flames, PlayerCarCollision,
	/// PlayerCarColor, a box and a rigid body, on layer 9 tagged Player.
	/// </summary>
	static void PlayerCars()
	{
		var names = new System.Collections.Generic.List<string> { "Car_44" };
		foreach (var c in CarsData.instance.cars) names.Add(c.name);
		foreach (var n in names)
		{
			var carName = n;
			Engine.Prefabs["Prefabs/PlayerCars2/" + carName] = () => PlayerCar(carName);
		}
	}

	static GameObject PlayerCar(string name)
	{
		return Prefab(() =>
		{
			var go = Body(name, "Player", 4.4f, 2f);
			go.transform.position = Vector3.zero;
			go.AddComponent<Rigidbody>().useGravity = false;
			var car = go.AddComponent<PlayerCarControl>();
			go.AddComponent<PlayerCarCollision>();
			go.AddComponent<PlayerCarColor>();
			car.carName = name;
			car.carCollider = go.GetComponent<BoxCollider>();
			car.wheelObjs = new Transform[0];
			car.nitroFlame = new[] { Child(go.transform, "NitroFlameL"), Child(go.transform, "NitroFlameR") };
			car.carAll = Child(go.transform, "CarAll", typeof(Animation)).transform;
			var body = Child(car.carAll, "Body", typeof(MeshRenderer), typeof(SetRotation));
			car.carBody = body;
			car.bodyRenderer = body.GetComponent<MeshRenderer>();
			car.setRotationBody = body.GetComponent<SetRotation>();
			var glass = Child(car.carAll, "Glass", typeof(MeshRenderer), typeof(SetRotation));
			car.glassRenderer = glass.GetComponent<MeshRenderer>();
			car.setRotationGlass = glass.GetComponent<SetRotation>();
			car.explosive = Prefab(() => new GameObject("Explosion"));
			return go;
		});
	}

	/// <summary>
	/// GameInterface before the interface camera: the touch buttons (left, right, brake, throttle,
	/// nitro, pause) with their boxes, and the key/pad input feeding the same buttons.
	/// </summary>
	static void BuildHud()
	{
		var gi = Add<GameInterface>("GameInterface");
		gi.transform.position = HudOrigin;
		var left = Button<TurnButton>("Left", gi, -6, -3);
		var right = Button<TurnButton>("Right", gi, 6, -3);
		right.turnSide = TurnButton.TurnSide.right;
		var brake = Button<GameBoolButton>("Brake", gi, -4, -3);
		var throttle = Button<GameBoolButton>("Throttle", gi, 4, -3);
		var nitro = Button<GameBoolButton>("Nitro", gi, 4, 0);
		var pause = Wire(Button<GameButton>("icon_pause", gi, 6, 4), gi, "Pause");
		gi.controls = new[] { left.gameObject, right.gameObject, brake.gameObject, throttle.gameObject, nitro.gameObject, pause.gameObject };
		gi.turnButtons = new[] { left.gameObject, right.gameObject };
		gi.throttleButton = throttle;
		gi.brakeButtons = new[] { brake };
		Pending<GameController>().nitroBtn = nitro;

		var device = Obj("InputDevice", gi.transform, typeof(GameInterfaceInputDeviceSupport)).GetComponent<GameInterfaceInputDeviceSupport>();
		device.leftButton = left;
		device.rightButton = right;
		device.altRightButton = right;
		device.throttleButton = throttle;
		device.nitroButton = nitro;
		device.brakeButtons = new[] { brake };
		device.pauseButton = pause;
		gi.inputDevice = device;

		gi.brokenGlass = Hidden("BrokenGlass", gi.transform);
		gi.objectiveCompleted = Hidden("ObjectiveCompleted", gi.transform);
		gi.objectives = Hidden("Objectives", gi.transform);
		gi.floatingCombo = Hidden("FloatingCombo", gi.transform, typeof(MeshRenderer), typeof(TextMesh), typeof(FloatingText));
		gi.floatingFuel = Hidden("FloatingFuel", gi.transform, typeof(MeshRenderer), typeof(TextMesh), typeof(FloatingText));
		gi.countingText = Hidden("Counting", gi.transform, typeof(MeshRenderer), typeof(TextMesh)).GetComponent<TextMesh>();
		var word = Add<WordProgress>("WordProgress", gi.transform);
		foreach (var f in typeof(WordProgress).GetFields())
			if (f.FieldType == typeof(GameObject) && f.Name != "letters")
				f.SetValue(word, Prefab(() => Child(null, f.Name, typeof(MeshRenderer))));
	}

	/// <summary>A touch button on the HUD's layer with a box to be hit, at (x, y) before the interface camera.</summary>
	static T Button<T>(string name, GameInterface gi, float x, float y) where T : Component
	{
		var go = Hidden(name, gi.transform, typeof(BoxCollider), typeof(T));
		go.layer = UiLayer;
		go.transform.localPosition = new Vector3(x, y, 0);
		go.GetComponent<BoxCollider>().size = new Vector3(1.6f, 1.6f, 1f);
		return go.GetComponent<T>();
	}
}
