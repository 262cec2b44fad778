using System;
using UnityEngine;
using MIVEFEN.Other.Info;
using MIVEFEN.Rater.Example;
using static SceneKit;

/// <summary>
/// One small builder per scene name the code loads. Each creates the game's own components of that
/// scene; SceneKit.Finish fills the rest with blank placeholders.
/// </summary>
public static class Scenes
{
	public const string First = "Loader";
	public static readonly string[] Races = { "Hawaii_Final", "desert1_A", "Snow_bis", "beach", "Postapo_day_export", "Postapo_night_export_A", "tokyo_lights_04", "las_vegas_modules" };

	public static void Register()
	{
		Engine.SceneBuilders[First] = BuildFirst;
		Engine.SceneBuilders["loader_scene"] = () => { Captions(Add<LoaderScene>("LoaderScene").transform, TextsData.textId.loading); Finish(); };
		Engine.SceneBuilders["Intro"] = () => { Add<IntroComixClick>("Intro"); Finish(); };
		Engine.SceneBuilders["NewMainMenu"] = MenuScene.Build;
		Engine.Prefabs["NavigationVisualizer"] = MenuScene.NavigationVisualizer;
		foreach (var race in Races) Engine.SceneBuilders[race] = RaceScene.Build;
	}

	/// <summary>The first scene: the loader and the persistent singletons.</summary>
	static void BuildFirst()
	{
		var policy = Add<PrivacyPolicy>("PrivacyPolicy");
		policy.paragraphPrefab = Engine.MakePrefab(() => { var p = new GameObject("Paragraph"); p.AddComponent<RectTransform>(); p.AddComponent<UnityEngine.UI.Text>(); return p; });
		policy.contentRect = Obj("Content", policy.transform).AddComponent<RectTransform>();
		policy.startButton = Tap<Button>("Start", policy.transform, policy, "Show");   // loads the text; Show hides it
		Tap<Button>("Close", policy.transform, policy, "Close");
		Add<Loader>("Loader").privacyBgr = policy.gameObject;
		var data = Obj("Data", null).transform;
		foreach (var t in new[] { typeof(CarsData), typeof(GameParameters), typeof(TextsData), typeof(TracksData), typeof(DailyRaceData),
			typeof(DailyRewardData), typeof(DecalsData), typeof(CustomizeData), typeof(TiersData), typeof(LettersData), typeof(BoostsData),
			typeof(StoreData), typeof(AchievementsData) })
			Obj(t.Name, data, t);
		// CarsData's inspector art: the 8 paints (and speculars, decal colours) CarInfo keeps flags
		// for, and the 12 decals of DECAL_SKILLS.
		var carsData = Pending<CarsData>();
		carsData.colors = new[] { Color.white, Color.black, Color.red, Color.green, Color.blue, Color.yellow, Color.gray, new Color(1f, 0.5f, 0f, 1f) };
		carsData.specularColors = (Color[])carsData.colors.Clone();
		carsData.decalColors = (Color[])carsData.colors.Clone();
		Sizes["CarsData.decals"] = 12;
		// TiersData's inspector art: a title/star colour per tier (TrackPin colours its stars with it).
		Pending<TiersData>().colors = new[] { Color.white, Color.green, Color.blue, Color.yellow, Color.red, Color.gray, Color.black };
		// TextsData's inspector fonts: the language config's Roboto, and one more a config in GAME_DATA can name.
		Pending<TextsData>().fonts = new[] { new Font { name = "Roboto" }, new Font { name = "NotoSans" } };
		Add<PrefsManager>("PrefsManager");
		Add<AchievementsManager>("AchievementsManager");
		Add<PlayerLevelController>("PlayerLevelController");
		Add<SoundManager>("SoundManager");
		Add<SpritesContainer>("SpritesContainer");
		Add<ButtonController>("ButtonController");
		Add<ShopManager>("ShopManager");
		var rater = Add<Rater>("Rater");
		rater.raterWindow = MenuScene.RaterWindow(rater.transform);
		var video = Add<InstantVideo>("InstantVideo", Obj("InstantVideoRoot", null).transform);
		video.transform.localPosition = new Vector3(-420, -207, 0);   // the map's lower left, across from the free car
		video.button = Tap<ButtonNew>("Button", video.transform, video, "PlayVideo");   // the promo's offer
		Finish();
	}
}
