using System;
using UnityEngine;
using static SceneKit;

/// <summary>The NewMainMenu scene: MenuController2 and its panes.</summary>
public static class MenuScene
{
	public static void Build()
	{
		var cam = Obj("InterfaceCamera", null, typeof(Camera), typeof(TouchManager));
		cam.tag = "MainCamera";
		foreach (var t in new[] { typeof(MenuController2), typeof(MainMap), typeof(GaragePane), typeof(UpgradesController),
			typeof(CustomizeController), typeof(ShopPaneController), typeof(AchievementsPane), typeof(DailyRewardPane),
			typeof(DailyRaceController), typeof(StageInfo), typeof(BossStageInfo), typeof(OptionsPane), typeof(UpperBelt),
			typeof(FreeCarPane), typeof(PromoKeyPopup), typeof(PromoKeyController), typeof(LevelUpPopup), typeof(NoCashPopup),
			typeof(FirstScreen), typeof(TierSwipe), typeof(InputBindingWindow) })
			Obj(t.Name, null, t);
		Finish();
	}
}
