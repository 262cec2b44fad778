using System;
using UnityEngine;
using static SceneKit;

public static partial class MenuScene
{
	static void BuildOptionsSide()
	{
		foreach (var t in new[] { typeof(OptionsPane), typeof(InputBindingWindow) })
			Obj(t.Name, null, t);
	}
}
