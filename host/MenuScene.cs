using System;
using UnityEngine;
using static SceneKit;

/// <summary>
/// The NewMainMenu scene: the interface camera, MenuController2 and the upper belt here; the panes
/// in the partial files (MenuScene.Shop.cs: garage, upgrades, customize, shop, daily reward, ads;
/// MenuScene.Map.cs: map, pins, stages, daily race, achievements, level, promo keys;
/// MenuScene.Options.cs: options, key binding, navigation, rater, popups).
/// </summary>
public static partial class MenuScene
{
	public static void Build()
	{
		var cam = Obj("InterfaceCamera", null, typeof(Camera), typeof(TouchManager));
		cam.tag = "MainCamera";
		var menu = Add<MenuController2>("MenuController2");
		var belt = Add<UpperBelt>("UpperBelt");
		menu.upperBelt = belt.gameObject;
		belt.shopButton = Tap<Button>("ShopButton", belt.transform, menu, "ShowShop").gameObject;
		belt.shopButton.AddComponent<MeshRenderer>();   // its shine sets a material value
		belt.optionsBtn = Tap<Button>("Options", belt.transform, menu, "ShowOptions").gameObject;
		belt.backBtn = Tap<Button>("Back", belt.transform, menu, "Back").gameObject;
		BuildShopSide();
		BuildMapSide();
		BuildOptionsSide();
		Finish();
	}
}
