using System;
using UnityEngine;
using static SceneKit;
using Id = TextsData.textId;

/// <summary>
/// The map side of NewMainMenu: MainMap (pane, TierSwipe holding the 105 pins made from a pin prefab,
/// 7 tier locks), StageInfo, BossStageInfo and LevelUpPopup (held inactive, shown by MenuController2),
/// DailyRaceController, AchievementsPane with its 66 boxes, FreeCarPane, PromoKeyPopup/Controller.
/// Fields the code calls GetComponent on get child objects holding those components.
/// </summary>
public static partial class MenuScene
{
	const int Tiers = 7, Achievements = 66, PinLayer = 9;

	static void BuildMapSide()
	{
		var menu = Pending<MenuController2>();

		// the map: MainMap > pane > TierSwipe (swipeable) > pins and tier locks
		var map = Add<MainMap>("MainMap");
		map.pane = Obj("MapPane", map.transform);
		map.tierSwipe = Add<TierSwipe>("TierSwipe", map.pane.transform);
		map.swipeable = map.tierSwipe.gameObject;
		Leave.Add("MainMap.track");   // SetPins fills it with the instantiated pins
		map.pinPrefab = PinPrefab();
		// the map's buttons
		foreach (var show in new[] { "ShowGarage", "ShowCustomize", "ShowAchievements", "ShowLeaderboards" })
			Tap<Button>(show.Substring(4), map.pane.transform, menu, show);
		menu.freeCar = Tap<Button>("FreeCar", map.pane.transform, menu, "ShowFreeCar").gameObject;
		map.tierLockObj = new GameObject[Tiers];
		map.tierLock = new TierLock[Tiers];
		map.tierLockAnims = new TierLockAnims[Tiers];
		map.clouds_anims = new Clouds_anims[Tiers];
		for (int i = 0; i < Tiers; i++)
		{
			var go = Obj("TierLock" + i, map.swipeable.transform, typeof(TierLock), typeof(TierLockAnims), typeof(Clouds_anims));
			map.tierLockObj[i] = go;
			map.tierLock[i] = go.GetComponent<TierLock>();
			map.tierLock[i].tierNr = i;
			Give(map.tierLock[i], new[] { typeof(TextMesh), typeof(MeshRenderer) }, "tierLockedText", "tierNrText", "detailsText", "infoText", "infoText2");
			Give(map.tierLock[i], new[] { typeof(MeshRenderer) }, "starsCheck", "starsCheckEmpty", "completePreviousCheck", "completePreviousCheckEmpty");
			var anims = map.tierLockAnims[i] = go.GetComponent<TierLockAnims>();
			Give(anims, new[] { typeof(MeshRenderer) }, "tierStar", "lockSmallOpen");
			Give(anims, new[] { typeof(ParticleSystem) }, "particleUnlock");
			GiveN(anims, "tierLockedObj", 2, typeof(MeshRenderer));
			GiveN(anims, "tierLockedTexts", 2, typeof(TextMesh), typeof(MeshRenderer));
			GiveN(anims, "tierUnlockedTexts", 2, typeof(TextMesh), typeof(MeshRenderer));
			map.clouds_anims[i] = go.GetComponent<Clouds_anims>();
		}
		var swipe = map.tierSwipe;
		// the map's camera (a unit a pixel, the screen's centre at x 0): a touch on the map's box
		// drags it, and a short one picks the pin under the finger (TierSwipe's own ray on the pins' layer)
		swipe.swipeCamera = Obj("MapCamera", map.transform, typeof(Camera)).GetComponent<Camera>();
		swipe.swipeCamera.orthographic = true;
		swipe.swipeCamera.orthographicSize = 360;
		swipe.swipeCamera.transform.position = new Vector3(0, 0, -300);   // the pins within its 500-unit ray
		var area = swipe.gameObject.AddComponent<BoxCollider>();
		area.center = new Vector3(16000, 0, 50);   // before the pins (z 139) for every camera
		area.size = new Vector3(40000, 720, 98);
		swipe.lm = 1 << PinLayer;
		swipe.lMinBorder = Obj("MinBorder", swipe.transform);
		swipe.lMinBorder.transform.localPosition = new Vector3(swipe.minX, 0, 0);
		swipe.rMaxBorder = Obj("MaxBorder", swipe.transform);
		swipe.rMaxBorder.transform.localPosition = new Vector3(swipe.maxX, 0, 0);

		// stage windows, shown by MenuController2 (StageInfo/BossStageInfo on a pin's second tap)
		menu.stageInfo = Hidden("StageInfo", null, typeof(StageInfo));
		Tap<Button>("Race", menu.stageInfo.transform, menu.stageInfo.GetComponent<StageInfo>(), "Race");
		menu.bossStageInfo = Hidden("BossStageInfo", null, typeof(BossStageInfo));
		menu.levelUp = Hidden("LevelUpPopup", null, typeof(LevelUpPopup));
		Tap<Button>("Collect", menu.levelUp.transform, menu.levelUp.GetComponent<LevelUpPopup>(), "Collect");
		Give(menu.levelUp.GetComponent<LevelUpPopup>(), new[] { typeof(ParticleSystem) }, "particleStar");
		Captions(menu.stageInfo.transform, Id.conditions_title, Id.button_go_race);
		Captions(menu.levelUp.transform, Id.levelUp_desc, Id.levelUp_reward);
		var boss = Pending<BossStageInfo>();
		boss.HaveCarPopup = Hidden("HaveCarPopup", boss.transform);   // OnEnable shows one
		boss.NoCarPopup = Hidden("NoCarPopup", boss.transform);
		boss.CompletedPopup = Hidden("CompletedPopup", boss.transform);
		Tap<Button>("Race", boss.HaveCarPopup.transform, boss, "Race");
		Tap<Button>("Garage", boss.NoCarPopup.transform, boss, "GoToGarage");
		var dailyRace = Add<DailyRaceController>("DailyRaceController");
		dailyRace.dailyRacePinPlate = Tap<Button>("DailyRacePlate", map.pane.transform, dailyRace, "TryStartDaily").gameObject;

		// achievements: the pane holds one box per achievement, in the manager's id order
		var achiev = Add<AchievementsPane>("AchievementsPane");
		achiev.pane = Obj("AchievementsPaneContent", achiev.transform);
		Captions(achiev.pane.transform, Id.button_achievements);
		achiev.swipe = Add<SwipeVertical>("AchievementsSwipe", achiev.pane.transform);
		achiev.achievementBox = new AchievementBox[Achievements];
		for (int i = 0; i < Achievements; i++)
		{
			var box = achiev.achievementBox[i] = Add<AchievementBox>("AchievementBox" + i, achiev.swipe.transform);
			box.rewardButton = Tap<Button>("RewardButton", box.transform, box, "ClaimReward").gameObject;
		}

		// free car and promo keys: the pane (hidden by its Start) with the player's key and the new-key popup
		var freeCar = Add<FreeCarPane>("FreeCarPane");
		Captions(freeCar.transform, Id.freeCar_howTo_title, Id.freeCar_howTo_desc);
		freeCar.pane = Obj("Pane", freeCar.transform);
		freeCar.newKeyPopup = Hidden("NewKeyPopup", freeCar.transform);
		Tap<Button>("NewKey", freeCar.pane.transform, freeCar, "ShowNewKeyPopup");
		Add<PromoKeyController>("PromoKeyController");
		var keys = Add<PromoKeyPopup>("PromoKeyPopup");
		keys.noKeyItems = new[] { Tap<Button>("Generate", freeCar.pane.transform, keys, "GeneratePlayerKey").gameObject };
		Tap<Button>("EnterKey", freeCar.newKeyPopup.transform, keys, "EnterNewKey");
		GiveN(keys, "keyLock", 3);
		Off(keys.keyLock);   // Refresh shows one a used key
	}

	static void Off(params GameObject[] objects)
	{
		foreach (var go in objects) go.SetActive(false);
	}

	/// <summary>The pin MainMap.SetPins instantiates 105 times.</summary>
	static GameObject PinPrefab()
	{
		return Prefab(() =>
		{
			var pin = new GameObject("Pin").AddComponent<TrackPin>();
			pin.gameObject.layer = PinLayer;
			pin.gameObject.AddComponent<BoxCollider>().size = new Vector3(200, 200, 1);
			GiveN(pin, "star", 3, typeof(SpriteRenderer));
			GiveN(pin, "starParticle", 3, typeof(ParticleSystem));
			GiveN(pin, "trackObjects", 2);
			GiveN(pin, "bossObjects", 3);
			GiveN(pin, "bossSprites", 3, typeof(SpriteRenderer));
			Give(pin, new[] { typeof(SpriteRenderer) }, "starEmpty1", "starEmpty2", "starEmpty3");
			Give(pin, new[] { typeof(MeshRenderer) }, "lockSmallOpen");
			Give(pin, new[] { typeof(ParticleSystem) }, "particleUnlock");
			return pin.gameObject;
		});
	}

	/// <summary>Each named field of owner gets a child object holding these components.</summary>
	static void Give(Component owner, Type[] types, params string[] fields)
	{
		foreach (var name in fields)
		{
			var f = owner.GetType().GetField(name);
			f.SetValue(owner, Part(owner, name, f.FieldType, types));
		}
	}

	/// <summary>The array field of owner gets n child objects holding these components.</summary>
	static void GiveN(Component owner, string field, int n, params Type[] types)
	{
		var f = owner.GetType().GetField(field);
		var arr = Array.CreateInstance(f.FieldType.GetElementType(), n);
		for (int i = 0; i < n; i++)
			arr.SetValue(Part(owner, field + i, f.FieldType.GetElementType(), types), i);
		f.SetValue(owner, arr);
	}

	static object Part(Component owner, string name, Type fieldType, Type[] types)
	{
		var go = Child(owner.transform, name, types);
		if (fieldType == typeof(GameObject)) return go;
		if (fieldType == typeof(Transform)) return go.transform;
		return go.GetComponent(fieldType);
	}
}
