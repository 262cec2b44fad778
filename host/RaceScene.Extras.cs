using System;
using UnityEngine;
using static SceneKit;

public static partial class RaceScene
{
	static void BuildExtras()
	{
		foreach (var t in new[] { typeof(Boosts), typeof(GamePopupsController), typeof(PoliceCar), typeof(BossRace),
			typeof(TutorialController), typeof(PauseWindow) })
			Obj(t.Name, null, t);
	}
}
