using System;
using UnityEngine;
using static SceneKit;

/// <summary>The eight race scenes share one builder.</summary>
public static class RaceScene
{
	public static void Build()
	{
		var cam = Obj("MainCamera", null, typeof(Camera), typeof(CarCamera), typeof(CamTest));
		cam.tag = "MainCamera";
		Obj("InterfaceCamera", null, typeof(Camera), typeof(TouchManager));
		foreach (var t in new[] { typeof(GameController), typeof(TrafficGenerator), typeof(GameInterface), typeof(ResultWindow2),
			typeof(Boosts), typeof(GamePopupsController), typeof(ConditionsChecker), typeof(OverTake), typeof(PoliceCar),
			typeof(BossRace), typeof(TutorialController), typeof(PauseWindow), typeof(WordProgress) })
			Obj(t.Name, null, t);
		Finish();
	}
}
