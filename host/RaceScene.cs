using System;
using UnityEngine;
using static SceneKit;

/// <summary>
/// The eight race scenes share one builder: the road, the player's side and the traffic here;
/// police, boss, boosts, pause, cameras and tutorial set up in RaceScene.Extras.cs.
/// </summary>
public static partial class RaceScene
{
	public static void Build()
	{
		var cam = Obj("MainCamera", null, typeof(Camera), typeof(CarCamera), typeof(CamTest));
		cam.tag = "MainCamera";
		Obj("InterfaceCamera", null, typeof(Camera), typeof(TouchManager));
		foreach (var t in new[] { typeof(GameController), typeof(TrafficGenerator), typeof(GameInterface), typeof(ResultWindow2),
			typeof(ConditionsChecker), typeof(OverTake), typeof(WordProgress) })
			Obj(t.Name, null, t);
		BuildExtras();
		Finish();
	}
}
