using System;
using UnityEngine;
using static SceneKit;

public static partial class MenuScene
{
	static void BuildMapSide()
	{
		foreach (var t in new[] { typeof(MainMap), typeof(TierSwipe), typeof(StageInfo), typeof(BossStageInfo), typeof(DailyRaceController), typeof(AchievementsPane), typeof(LevelUpPopup), typeof(FreeCarPane), typeof(PromoKeyPopup), typeof(PromoKeyController) })
			Obj(t.Name, null, t);
	}
}
