using System;
using UnityEngine;
using static SceneKit;

/// <summary>
/// The race's extras: pre-race boosts and popups, the police (radar, car, helicopter, rocket, the
/// catch scene), the boss race, the repair popups with their continue timers, the pause window,
/// the camera button and the tutorial. Windows the code opens with SetActive(true) start hidden.
/// </summary>
public static partial class RaceScene
{
	/// <summary>Where the scene's speed radar stands on the road (x), ahead of the start at 10.</summary>
	public const float RadarX = 600f;

	static void BuildExtras()
	{
		var gc = Pending<GameController>();
		var gi = Pending<GameInterface>();
		var camTest = Pending<CamTest>();

		// the boosts pane and its animations (circles with renderers, particles)
		var boosts = Add<Boosts>("Boosts");
		var anims = Add<Boost_Pane_Animations>("BoostAnimations", boosts.transform);
		boosts.animations = anims;
		anims.selectCircleB5 = Art("SelectCircleB5", anims.transform);
		anims.sfera = Art("Sfera", anims.transform);
		anims.randomBtn = Art("RandomButton", anims.transform);
		for (int i = 0; i < 4; i++)
		{
			anims.selectCircle[i] = Art("SelectCircle" + i, anims.transform);
			anims.boost[i] = Art("Boost" + i, anims.transform);
			anims.particle[i] = Art("Particle" + i, anims.transform);
			anims.winCircle[i] = Art("WinCircle" + i, anims.transform);
		}
		var popups = Add<GamePopupsController>("GamePopupsController");
		// the pane's buttons: a buy button a boost (hidden once bought), and Race
		boosts.coinMagnetBuy = new[] { Tap<GameButton>("BuyMagnet", boosts.transform, popups, "TryToBuyMagnet").gameObject };
		boosts.cashMultiplierBuy = new[] { Tap<GameButton>("BuyCashMultiplier", boosts.transform, popups, "TryToBuyCashMultiplier").gameObject };
		boosts.turboBuy = new[] { Tap<GameButton>("BuyTurbo", boosts.transform, popups, "TryToBuyTurbo").gameObject };
		boosts.fasterNitroRefillBuy = new[] { Tap<GameButton>("BuyFasterNitroRefill", boosts.transform, popups, "TryToBuyFasterNitroRefill").gameObject };
		boosts.randomBuy = new[] { Tap<GameButton>("BuyRandom", boosts.transform, popups, "TryToBuyRandom").gameObject };
		Tap<GameButton>("Race", boosts.transform, boosts, "Race");
		Tap<GameButton>("Info", boosts.transform, boosts, "InfoButton");   // the boosts' descriptions, on and off
		// the popups' buttons, as the menu's
		popups.popupBuy = Hidden("PopupBuy", null, typeof(BuyPopupController)).GetComponent<BuyPopupController>();
		Tap<GameButton>("Confirm", popups.popupBuy.transform, popups, "BuyPopupConfirm");
		Tap<GameButton>("Back", popups.popupBuy.transform, popups, "BuyPopupBack");
		popups.popupBuy2 = Hidden("PopupBuy2", null, typeof(BuyPopupController)).GetComponent<BuyPopupController>();
		Tap<GameButton>("Confirm", popups.popupBuy2.transform, popups, "BuyPopup2Confirm");
		Tap<GameButton>("Back", popups.popupBuy2.transform, popups, "BuyPopup2Back");
		popups.popupTwoButtons = Hidden("PopupTwoButtons", null, typeof(TwoButtonsPopupController)).GetComponent<TwoButtonsPopupController>();
		Tap<GameButton>("Left", popups.popupTwoButtons.transform, popups, "TwoButtonPopupLeft");
		Tap<GameButton>("Right", popups.popupTwoButtons.transform, popups, "TwoButtonPopupRight");
		popups.popupOneButton = Hidden("PopupOneButton", null, typeof(OneButtonPopupController)).GetComponent<OneButtonPopupController>();
		Tap<GameButton>("Ok", popups.popupOneButton.transform, popups, "OneButtonPopup");
		popups.popupNoCash = Hidden("PopupNoCash", null, typeof(NoCashPopup)).GetComponent<NoCashPopup>();
		Tap<GameButton>("Close", popups.popupNoCash.transform, popups, "CloseNoCashPopup");
		Tap<GameButton>("Left", popups.popupNoCash.transform, popups, "NoCashButtonPopupLeft");
		Tap<GameButton>("Right", popups.popupNoCash.transform, popups, "NoCashButtonPopupRight");
		popups.animationSkip = Tap<GameButton>("AnimationSkip", popups.transform, popups, "SkipAnims", false).gameObject;   // the random boost's
		var shopPane = new GameObject("ShopPane");   // the menu's shop pane never opens in a race
		shopPane.SetActive(false);
		popups.shopPaneController = shopPane.AddComponent<ShopPaneController>();

		// police: the car trails the player, the helicopter flies over the player with its light
		// (and the crosshair) below it, the rocket waits hidden
		var police = Add<PoliceCar>("PoliceCar");
		police.helicopter = Obj("Helicopter", null).transform;
		police.helicopterLight = Obj("HelicopterLight", police.helicopter).transform;
		police.viewfinder = Obj("Viewfinder", police.helicopterLight).transform;
		Add<Rocket>("Rocket");
		var radar = Obj("PoliceRadar", null, typeof(PoliceRadar), typeof(BoxCollider));
		radar.transform.position = new Vector3(RadarX, 0, 0);
		radar.GetComponent<BoxCollider>().size = new Vector3(1, 4, 20);
		var caught = Add<PoliceCatch>("PoliceCatch");
		caught.anim = Hidden("PoliceCatchAnim", caught.transform, typeof(Animation));
		caught.animation = caught.anim.GetComponent<Animation>();
		caught.animationCam = Obj("CatchCamera", caught.anim.transform, typeof(Camera), typeof(Animation)).GetComponent<Animation>();
		caught.playerObj = Obj("PlayerHolder", caught.anim.transform);
		caught.policeObj = Obj("PoliceHolder", caught.anim.transform);
		caught.cams = new[] { camTest.GetComponent<Camera>() };
		if (gc != null)
		{
			gc.policeCatch = caught;
			gc.policeRadar = radar;
			gc.policeCar = police.gameObject;
			gc.police = police.gameObject;
			gc.policeLight = Hidden("PoliceLight", null);
			gc.repairPopup = RepairPopup("RepairPopup", gc, "FinishGame");
			gc.continuePrice = Obj("ContinuePrice", gc.repairPopup.transform, typeof(MeshRenderer), typeof(TextMesh)).GetComponent<TextMesh>();
			gc.bossRepairPopup = RepairPopup("BossRepairPopup", gc, "Resign", typeof(EndGameBoss));
			gc.bossContinuePrice = Obj("BossContinuePrice", gc.bossRepairPopup.transform, typeof(MeshRenderer), typeof(TextMesh)).GetComponent<TextMesh>();
		}

		// HUD parts opened by the code: the pause window (with its objectives panel, its exit and
		// options buttons and the pad's popups), the options pane, the boss objectives (BossRace runs
		// while they show), the shop, the camera button
		if (gi != null)
		{
			gi.pauseWindow = Hidden("PauseWindow", null, typeof(PauseWindow));
			var pause = gi.pauseWindow.GetComponent<PauseWindow>();
			Obj("PauseObjectives", gi.pauseWindow.transform, typeof(ConditionInterface));
			Tap<GameButton>("button", Obj("down_belt", gi.pauseWindow.transform).transform, gi, "Pause");   // resume
			Tap<GameButton>("Restart", gi.pauseWindow.transform, gi, "Restart");
			pause.exitBtnEnabled = Tap<GameButton>("Exit", gi.pauseWindow.transform, gi, "OpenModeSelect").gameObject;
			pause.optiionsBtnEnabled = Tap<GameButton>("Options", gi.pauseWindow.transform, gi, "OpenOptions").gameObject;
			pause.controllerConnectedPopup = Hidden("ControllerConnectedPopup", gi.pauseWindow.transform);
			Tap<GameButton>("Set", pause.controllerConnectedPopup.transform, pause, "SetControllerAction");
			Tap<GameButton>("Ignore", pause.controllerConnectedPopup.transform, pause, "IgnoreControllerAction");
			pause.controllerDisconnectedPopup = Hidden("ControllerDisconnectedPopup", gi.pauseWindow.transform);
			Tap<GameButton>("SteeringSettings", pause.controllerDisconnectedPopup.transform, pause, "GoToSteeringSettingsAction");
			gi.optionsPane = MenuScene.Options<GameButton>();
			gi.bossObjectives = Hidden("BossObjectives", null, typeof(BossRace));
			gi.shop = Hidden("ResultShop", null);
			var button = Tap<GameButton>("CameraButton", gi.transform, camTest, "ChangeCam");
			gi.cameraButton = button.gameObject;
			var device = Pending<GameInterfaceInputDeviceSupport>();
			if (device != null) device.changeCamButton = button;
		}

		// The tutorial's obstacles: a road work to steer round, then the wall of four cars to brake for.
		var tutorial = Obj("TutorialController", null, typeof(TutorialController)).GetComponent<TutorialController>();
		// the steering choice: buttons or tilt (each hidden while picked), then choose (shown once one is picked)
		tutorial.choseSteeringPopup = Hidden("ChooseSteeringPopup", null);
		tutorial.steeringButtonsSelect = Tap<GameButton>("Buttons", tutorial.choseSteeringPopup.transform, tutorial, "SetSteeringKeys").gameObject;
		tutorial.steeringTiltSelect = Tap<GameButton>("Tilt", tutorial.choseSteeringPopup.transform, tutorial, "SetSteeringTilt").gameObject;
		tutorial.steeringChoose = Tap<GameButton>("Choose", tutorial.choseSteeringPopup.transform, tutorial, "HideChooseSteeringPopup", false).gameObject;
		tutorial.obstacle = new[] { Trap("TutorialWork", 6f), Car("TutorialCar", 40, 4.4f), Car("TutorialCar0", 40, 4.4f), Car("TutorialCar1", 40, 4.4f), Car("TutorialCar2", 40, 4.4f), Car("TutorialCar3", 40, 4.4f) };
		tutorial.brakeRedQuad = Prefab(() => { var quad = new GameObject("BrakeRedQuad"); Child(quad.transform, "Text", typeof(TextMesh)); return quad; });
	}

	/// <summary>A piece of pane art: drawn (a renderer) and able to sparkle (particles).</summary>
	static GameObject Art(string name, Transform parent)
	{
		return Obj(name, parent, typeof(MeshRenderer), typeof(ParticleSystem));
	}

	/// <summary>The repair popup: a continue timer whose skip button ends the race (or resigns the boss race).</summary>
	static GameObject RepairPopup(string name, GameController gc, string skipMethod, params Type[] more)
	{
		var types = new Type[more.Length + 1];
		types[0] = typeof(ContinueTimer);
		more.CopyTo(types, 1);
		var popup = Hidden(name, null, types);
		var timer = popup.GetComponent<ContinueTimer>();
		timer.skipButton = Tap<GameButton>("Skip", popup.transform, more.Length > 0 ? (MonoBehaviour)popup.GetComponent(more[0]) : gc, skipMethod);
		timer.videoContinue = Tap<GameButton>("VideoContinue", popup.transform, gc, "TryShowVideo").gameObject;
		timer.premiumContinue = Tap<GameButton>("PremiumContinue", popup.transform, Pending<GamePopupsController>(), "TryToBuyContinue").gameObject;
		return popup;
	}
}
