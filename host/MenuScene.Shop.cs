using System;
using UnityEngine;
using static SceneKit;

public static partial class MenuScene
{
	static void BuildShopSide()
	{
		foreach (var t in new[] { typeof(GaragePane), typeof(UpgradesController), typeof(CustomizeController), typeof(ShopPaneController), typeof(DailyRewardPane), typeof(NoCashPopup), typeof(FirstScreen) })
			Obj(t.Name, null, t);
	}
}
