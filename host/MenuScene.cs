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
		Obj("MenuController2", null, typeof(MenuController2));
		var belt = Add<UpperBelt>("UpperBelt");
		belt.shopButton = Obj("ShopButton", belt.transform, typeof(MeshRenderer));   // its shine sets a material value
		BuildShopSide();
		BuildMapSide();
		BuildOptionsSide();
		Finish();
	}
}
