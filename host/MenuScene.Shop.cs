/*
 * Builds the menu's garage, shop, buy and no-cash popups, daily reward wheel and first screen at
 * runtime. Each button is a child object that Tap wires by method name to a controller, and Sizes
 * records a length for the array field under each "Class.field" key. The garage gets one car
 * object per CarsData row, so CarsData.instance must be loaded before BuildShopSide runs. Parts
 * makes numbered children for the fields the controllers reach with GetComponent.
 */
using System;
using UnityEngine;
using static SceneKit;
using Id = TextsData.textId;

public static partial class MenuScene
{
	/// <summary>
	/// The money side: garage (one model a CARS row, named as its column 42, with the upgrades and
	/// customize panels held off inside the pane), the shop pane and the buy / no-cash popups
	/// (held off until opened), the daily reward wheel and the first screen.
	/// </summary>
	static void BuildShopSide()
	{
		// The popups' Confirm, Back, Left and Right buttons call methods on this menu controller,
		// not on the popups' own controllers.
		var menu = Pending<MenuController2>();

		var garage = Add<GaragePane>("GaragePane");
		garage.pane = Obj("Pane", garage.transform);
		// Upgrades and Customize start inactive inside the pane, each holding its controller.
		garage.upgrades = Hidden("Upgrades", garage.pane.transform, typeof(UpgradesController));
		garage.customize = Hidden("Customize", garage.pane.transform, typeof(CustomizeController));
		// the buttons the pane shows and hides: the arrows on the car changer, buy, select, upgrade
		garage.changeCar = Obj("ChangeCar", garage.pane.transform);
		// Both arrows are children of ChangeCar, so hiding ChangeCar hides both.
		garage.lArrow = Tap<Button>("LeftArrow", garage.changeCar.transform, garage, "PreviousCar").gameObject;
		garage.rArrow = Tap<Button>("RightArrow", garage.changeCar.transform, garage, "NextCar").gameObject;
		garage.buyBtn = Tap<Button>("Buy", garage.pane.transform, garage, "TryBuyCar").gameObject;
		garage.buyPremiumBtn = Tap<Button>("BuyPremium", garage.pane.transform, garage, "TryBuyCarPremium").gameObject;
		garage.selectBtn = Tap<Button>("Select", garage.pane.transform, garage, "SelectCar").gameObject;
		garage.upgradeBtn = Tap<Button>("Upgrade", garage.pane.transform, garage, "OpenUpgrades").gameObject;
		var upgrades = garage.upgrades.GetComponent<UpgradesController>();
		// Each part gives a button named after it and wired to the matching method; for example,
		// Nitro gives UpgradeNitro, which calls TryUpgradeNitro.
		foreach (var part in new[] { "Speed", "Nitro", "Tank" })
			Tap<Button>("Upgrade" + part, upgrades.transform, upgrades, "TryUpgrade" + part);
		Captions(garage.pane.transform, Id.garage_special_abilities, Id.garage_speed_bar, Id.garage_nitro_bar, Id.garage_gas_bar);
		Captions(garage.upgrades.transform, Id.upgrade_speed, Id.upgrade_nitro, Id.upgrade_gas);
		Captions(garage.customize.transform, Id.customize_color, Id.customize_decal_color);
		var paint = garage.customize.GetComponent<CustomizeController>();
		paint.rArrowColor = Tap<Button>("NextColor", paint.transform, paint, "NextColor").gameObject;
		paint.lArrowColor = Tap<Button>("PreviousColor", paint.transform, paint, "PreviousColor").gameObject;
		paint.rArrowDecal = Tap<Button>("NextDecal", paint.transform, paint, "NextDecal").gameObject;
		paint.lArrowDecal = Tap<Button>("PreviousDecal", paint.transform, paint, "PreviousDecal").gameObject;
		paint.rArrowDecalColor = Tap<Button>("NextDecalColor", paint.transform, paint, "NextDecalColor").gameObject;
		paint.lArrowDecalColor = Tap<Button>("PreviousDecalColor", paint.transform, paint, "PreviousDecalColor").gameObject;
		paint.buyDecal = Tap<Button>("BuyDecal", paint.transform, paint, "TryBuyDecal").gameObject;
		// Wired to the same TryBuyDecal as BuyDecal; the two buttons differ only in their object
		// name and field.
		paint.buyPremiumDecal = Tap<Button>("BuyPremiumDecal", paint.transform, paint, "TryBuyDecal").gameObject;
		paint.selectBtn = Tap<Button>("SelectDecal", paint.transform, paint, "EquipDecal").gameObject;
		// With n of 1, Parts names the child ColorBall with no index, and [0] takes that one
		// child.
		paint.colorBall = Parts(paint.transform, "ColorBall", 1, typeof(MeshRenderer))[0];
		paint.decalColorBall = Parts(paint.transform, "DecalColorBall", 1, typeof(MeshRenderer))[0];
		var models = Obj("Cars", garage.pane.transform).transform;
		// Index i of garage.cars holds the model of CARS row i, named from that row's name; an
		// empty table gives an empty array.
		var rows = CarsData.instance.cars;
		garage.cars = new GameObject[rows.Length];
		for (int i = 0; i < rows.Length; i++)
			garage.cars[i] = Obj(rows[i].name, models, typeof(GarageCar));
		// The pagination length follows the number of cars.
		Sizes["GaragePane.pagination"] = rows.Length;
		Sizes["GaragePane.paginationSprite"] = 4;
		Sizes["GaragePane.carSkill"] = 4;
		Sizes["UpgradesController.carSkill"] = 4;
		Sizes["UpgradesController.speedSprites"] = 4;
		Sizes["UpgradesController.nitroSprites"] = 4;
		Sizes["UpgradesController.tankSprites"] = 4;
		Sizes["UpgradesController.speedStar"] = 3;
		Sizes["UpgradesController.nitroStar"] = 3;
		Sizes["UpgradesController.tankStar"] = 3;
		// One more than the decal count; for example, 5 decals give 6 entries.
		Sizes["CustomizeController.pagination"] = CarsData.instance.decals.Length + 1;
		Sizes["GarageTutorial.tutorialArrow"] = 10;
		var guide = Add<GarageTutorial>("GarageTutorial");
		guide.tutorialCollider = Tap<Button>("TutorialCollider", guide.transform, guide, "Continue", shown: false).gameObject;   // a tap anywhere goes on, while a guide shows it
		var hints = Add<GarageSkillsHints>("GarageSkillsHints");
		// Makes SkillHint1 to SkillHint4, calling ShowCarHint1 to ShowCarHint4, one button per
		// entry of carSkill's length of 4.
		for (int i = 1; i <= 4; i++)
			Tap<Button>("SkillHint" + i, garage.pane.transform, hints, "ShowCarHint" + i);
		Tap<Button>("DecalHint", garage.pane.transform, hints, "ShowDecalHint");
		Tap<Button>("UpgradeHint", garage.pane.transform, hints, "ShowUpgradeHint");

		// Created at the scene root with no parent, and inactive.
		menu.shop = Hidden("Shop", null, typeof(ShopPaneController));
		Captions(menu.shop.transform, Id.shop_gold, Id.shop_cash);
		Sizes["ShopPaneController.price"] = 8;
		// the shop's buttons: the panes' tabs, the doubler (gold while it can be bought) and the six offers
		var shop = menu.shop.GetComponent<ShopPaneController>();
		// A one-element array holding the Doubler button, which calls TryBuy1.
		shop.doubleCashBtnGold = new[] { Tap<Button>("Doubler", menu.shop.transform, shop, "TryBuy1").gameObject };
		// Each method name also names its button object; for example, the object TryBuy2 calls
		// TryBuy2. TryBuy2 to TryBuy7 make six offer buttons.
		foreach (var method in new[] { "ShowMoneyPane", "ShowPremiumPane", "TryBuy2", "TryBuy3", "TryBuy4", "TryBuy5", "TryBuy6", "TryBuy7" })
			Tap<Button>(method, menu.shop.transform, shop, method);
		Sizes["ShopPaneController.doubleCashBtnDark"] = 1;
		// Both buy popups use BuyPopupController, but their buttons go to separate menu methods
		// (BuyPopupConfirm and BuyPopup2Confirm), so the menu can tell which popup was answered.
		menu.popupBuy = Hidden("PopupBuy", null, typeof(BuyPopupController)).GetComponent<BuyPopupController>();
		Tap<Button>("Confirm", menu.popupBuy.transform, menu, "BuyPopupConfirm");
		Tap<Button>("Back", menu.popupBuy.transform, menu, "BuyPopupBack");
		menu.popupBuy2 = Hidden("PopupBuy2", null, typeof(BuyPopupController)).GetComponent<BuyPopupController>();
		Tap<Button>("Confirm", menu.popupBuy2.transform, menu, "BuyPopup2Confirm");
		Tap<Button>("Back", menu.popupBuy2.transform, menu, "BuyPopup2Back");
		menu.popupNoCash = Hidden("PopupNoCash", null, typeof(NoCashPopup)).GetComponent<NoCashPopup>();
		Sizes["NoCashPopup.purchasePopup"] = 6;
		Tap<Button>("Left", menu.popupNoCash.transform, menu, "NoCashButtonPopupLeft");
		Tap<Button>("Right", menu.popupNoCash.transform, menu, "NoCashButtonPopupRight");

		// The four per-day arrays all get the same length, 7.
		Sizes["DailyRewardPane.dayCheck"] = 7;
		Sizes["DailyRewardPane.dayText"] = 7;
		Sizes["DailyRewardPane.dayOrange"] = 7;
		Sizes["DailyRewardPane.dayGray"] = 7;
		var daily = Add<DailyRewardPane>("DailyRewardPane");
		daily.pane = Obj("Pane", daily.transform);   // hidden by DailyRewardPane.Start
		daily.freeSpinBtn = Tap<Button>("FreeSpin", daily.pane.transform, daily, "Spin").gameObject;
		daily.buyBtn = Tap<Button>("BuySpin", daily.pane.transform, daily, "TryBuySpin").gameObject;
		daily.btnContinue = Tap<Button>("Continue", daily.pane.transform, menu, "Back").gameObject;   // Back closes the wheel once it may
		Captions(daily.transform, Id.daily_reward_title);
		var wheel = Add<WheelOfRewards>("WheelOfRewards", daily.transform);
		// With n above 1 the children are numbered: DividerBlur0 to DividerBlur5, and Led0 to
		// Led23.
		wheel.dividerBlur = Parts(wheel.transform, "DividerBlur", 6, typeof(SpriteRenderer));
		wheel.led = Parts(wheel.transform, "Led", 24, typeof(SpriteRenderer));
		var show = Add<Reward_display>("RewardDisplay", daily.transform);
		show.glowBrush = Parts(show.transform, "GlowBrush", 1, typeof(SpriteRenderer))[0];
		show.glowBrush1 = Parts(show.transform, "GlowBrush1", 1, typeof(SpriteRenderer))[0];
		show.glowBrush2 = Parts(show.transform, "GlowBrush2", 1, typeof(SpriteRenderer))[0];
		show.glowBrushFlare = Parts(show.transform, "GlowBrushFlare", 1, typeof(SpriteRenderer))[0];
		// This child holds a MeshRenderer as well as the ParticleSystem.
		show.particleCoinRain = Parts(show.transform, "ParticleCoinRain", 1, typeof(ParticleSystem), typeof(MeshRenderer))[0];
		show.particleStarBlink = Parts(show.transform, "ParticleStarBlink", 1, typeof(ParticleSystem))[0];
		show.rewardText = Parts(show.transform, "RewardText", 1, typeof(TextMesh), typeof(MeshRenderer))[0];
		Sizes["FirstScreen.selectCircle"] = 5;
		var first = Add<FirstScreen>("FirstScreen");
		first.pane = Obj("Pane", first.transform);   // hidden by FirstScreen.Start
		// Index i holds the button Avatar(i+1), which calls SelectAvatar(i+1); for example, index
		// 0 is Avatar1 calling SelectAvatar1.
		first.avatarObj = new GameObject[5];
		for (int i = 0; i < 5; i++)
			first.avatarObj[i] = Tap<Button>("Avatar" + (i + 1), first.pane.transform, first, "SelectAvatar" + (i + 1)).gameObject;
		first.buttonOK = Tap<Button>("OK", first.pane.transform, first, "SelectBtn").gameObject;
	}

	/// <summary>n child objects of parent holding these components (what GetComponent is asked for).</summary>
	static GameObject[] Parts(Transform parent, string name, int n, params Type[] types)
	{
		// Numbering starts at 0: Parts(t, "Led", 24) gives Led0 to Led23, while a count of 1 keeps
		// the bare name.
		var parts = new GameObject[n];
		for (int i = 0; i < n; i++)
			parts[i] = Child(parent, n == 1 ? name : name + i, types);
		return parts;
	}
}
