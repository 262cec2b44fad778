/*
 * Boots the game through the World harness and checks the way to the main menu: the privacy policy
 * gate, the comic intro and loading screen, delayed and pause-time saving, and localized captions.
 * Each test owns one World inside a using, so it is disposed when the test ends. Tests call
 * World.PastPolicy wherever the flow waits on the policy window, then assert on static state such
 * as Global, PrefsManager.prefsContainer and Engine.ActiveScene. Restart boots again on the same
 * saves, which is how persistence is checked. The policy tests also serve the policy text from a
 * local HTTP listener.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using UnityEngine;
using MIVEFEN.Other.Info;
using Xunit;

/// <summary>J1-J6: the boot to the main menu, the loading screen, the policy, saves, texts, intro.</summary>
public class BootTests
{
	[Fact]
	public void J1_Start_loads_tables_texts_and_opens_the_main_menu()
	{
		using var w = new World();
		Assert.False(Global.loaderDone);        // waits for the policy on a first run
		// The loader finishes and the menu opens only once the policy window is passed, so every
		// later assertion depends on this call.
		World.PastPolicy();
		Assert.True(Global.loaderDone);
		Assert.Equal("NewMainMenu", Engine.ActiveScene);
		Assert.Equal(2000, PrefsManager.prefsContainer.moneyBalance);       // the table's start money, credited
		Assert.Equal(1, PrefsManager.prefsContainer.steering);             // its default steering, buttons_auto:
		Assert.Equal(0, PrefsManager.prefsContainer.acceleration);         // buttons, with auto acceleration
		Assert.True(TracksData.instance.initialized);
		Assert.NotNull(MenuController2.instance);
	}

	[Fact]
	public void J1_J2_J6_First_run_with_comics_opens_the_intro_whose_taps_step_the_comic_then_load_the_menu_through_the_loading_screen()
	{
		// The comics parameter sends the first run to the Intro scene instead of straight to the
		// menu.
		using var w = World.WithParameters("comics");
		World.PastPolicy();
		Assert.Equal("Intro", Engine.ActiveScene);
		var intro = UnityEngine.Object.FindObjectOfType<IntroComixClick>();
		// Seven taps leave the comic on its seventh trigger.
		for (int i = 0; i < 7; i++) World.Step("key Mouse0");
		Assert.Equal("ComicState07", intro.animator.lastTrigger);
		// The button is held down across frames rather than tapped; the loop runs at most ten
		// frames and stops as soon as the loader scene is active.
		Input.SetKey(KeyCode.Mouse0, true);
		for (int i = 0; i < 10 && Engine.ActiveScene != "loader_scene"; i++) Engine.Frame(1f / 60f);
		Input.SetKey(KeyCode.Mouse0, false);
		// The loading screen learns where to go from Global.sceneToLoad.
		Assert.Equal("NewMainMenu", Global.sceneToLoad);
		Assert.Equal("loader_scene", Engine.ActiveScene);
		// The hint is read after one frame; with three hints it must equal the text of hint_0,
		// hint_1 or hint_2.
		var hint = UnityEngine.Object.FindObjectOfType<LoaderScene>().hint;
		Engine.Frame(1f / 60f);
		Assert.Contains(hint.text, Enumerable.Range(0, TextsData.instance.hints.Length).Select(i => TextsData.GetText("hint_" + i)));
		Assert.NotEmpty(hint.text);
		// Two seconds on the loading screen are enough for it to hand over to the menu.
		World.Step("wait 2");
		Assert.Equal("NewMainMenu", Engine.ActiveScene);
	}

	[Fact]
	public void J3_Policy_is_downloaded_shown_and_closed_once()
	{
		var listener = new HttpListener();
		// The port is 18000 plus the process id modulo 1000, so it lies in 18000 to 18999; process
		// 4321 gets 18321, and separate test processes are likely to use different ports.
		int port = 18000 + Environment.ProcessId % 1000;
		listener.Prefixes.Add("http://localhost:" + port + "/");
		listener.Start();
		var policy = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data/privacy_policy.txt"));
		// Requests for a path ending in privacy_policy.txt get the file text and all other
		// requests get "ok". When the listener stops, the blocked GetContext throws and the empty
		// catch ends the thread.
		var serving = new Thread(() =>
		{
			try
			{
				while (listener.IsListening)
				{
					var ctx = listener.GetContext();
					var body = System.Text.Encoding.UTF8.GetBytes(ctx.Request.Url.AbsolutePath.EndsWith("privacy_policy.txt") ? policy : "ok");
					ctx.Response.OutputStream.Write(body, 0, body.Length);
					ctx.Response.Close();
				}
			}
			catch (Exception) { }
		});
		serving.Start();
		try
		{
			// Each from=to pair, separated by semicolons, redirects one remote base the game
			// contacts to this listener.
			var map = "http://google.com=http://localhost:" + port + ";http://marketing.studio.example=http://localhost:" + port;
			using var w = new World(urlMap: map);
			World.Step("call PrivacyPolicy.Show", "wait 2");
			var window = UnityEngine.Object.FindObjectOfType<PrivacyPolicy>();
			Assert.Equal(3, window.contentRect.childCount);       // the three paragraphs shown
			// The first paragraph is the text up to the first CRLF blank line, so the file must
			// use CRLF endings for this to match.
			Assert.Equal(policy.Split("\r\n\r\n")[0], window.contentRect.GetChild(0).GetComponent<UnityEngine.UI.Text>().text);
			// The PlayerPrefs key holds 0 until the policy is accepted and 1 afterwards.
			Assert.Equal(0, PlayerPrefs.GetInt("smigielko"));
			World.PastPolicy();
			// Unity's overloaded == reports a destroyed object as null, so this checks the window
			// was destroyed.
			Assert.True(window == null);
			Assert.Equal(1, PlayerPrefs.GetInt("smigielko"));
			Assert.True(Global.loaderDone);
			w.Restart(map);
			Assert.True(Global.loaderDone);       // once seen, the window closes itself
		}
		finally
		{
			// Stopping the listener here makes the serving thread leave its loop even when an
			// assertion has failed.
			listener.Stop();
		}
	}

	[Fact]
	public void J3_Without_a_server_the_policy_says_no_connection_and_still_closes()
	{
		// Nothing listens on localhost port 1, so each download fails.
		using var w = new World(urlMap: "http://google.com=http://localhost:1;http://marketing.studio.example=http://localhost:1");
		World.Step("call PrivacyPolicy.Show", "wait 2");
		var window = UnityEngine.Object.FindObjectOfType<PrivacyPolicy>();
		Assert.Equal("No internet connection.", window.errorTextObject.text);
		World.PastPolicy();
		Assert.True(Global.loaderDone);
	}

	[Fact]
	public void J4_Progress_is_saved_after_the_quiet_time_and_comes_back_on_a_new_start()
	{
		using var w = new World();
		World.PastPolicy();
		PrefsManager.prefsContainer.moneyBalance = 4321;
		// SavePrefs does not write at once: after 5 seconds PrefsV1 still lacks the value, and by
		// 13 seconds it holds it.
		PrefsManager.instance.SavePrefs();
		World.Step("wait 5");
		Assert.DoesNotContain("4321", PlayerPrefs.GetString("PrefsV1"));
		World.Step("wait 8");
		Assert.Contains("4321", PlayerPrefs.GetString("PrefsV1"));
		w.Restart();
		Assert.Equal(4321, PrefsManager.prefsContainer.moneyBalance);
	}

	[Fact]
	public void J4_Quick_save_on_pause()
	{
		using var w = new World();
		World.PastPolicy();
		PrefsManager.prefsContainer.premiumBalance = 77;
		// Pausing saves at once, with no wait, so the restart reads 77 back.
		Engine.Pause(true);
		w.Restart();
		Assert.Equal(77, PrefsManager.prefsContainer.premiumBalance);
	}

	[Fact]
	public void J5_Texts_reach_the_captions_and_a_language_change_retexts_and_refonts_them()
	{
		// Each table line is id, tab, text; putting "DE " after the tab gives every German text a
		// visible marker.
		using var w = World.German(t => t.Replace("\t", "\tDE "), "NotoSans");   // each German text is the English one marked
		World.PastPolicy();
		Assert.True(TextsData.instance.hints.Length > 0);
		var captions = UnityEngine.Object.FindObjectsOfType<TextController>();
		Assert.NotEmpty(captions);
		// Each caption must show the current text for its id in the NotoSans font.
		Assert.All(captions, c => Assert.Equal((TextsData.GetText(c.id.ToString()), "NotoSans"), Caption(c)));
		Assert.StartsWith("DE ", Caption(captions[0]).Item1);
		World.Step("call MenuController2.ShowOptions", "call OptionsPane.ChangeLang", "key Escape");   // the Language button: English
		// Switching to English also switches the font to Roboto.
		Assert.All(captions, c => Assert.Equal((TextsData.GetText(c.id.ToString()), "Roboto"), Caption(c)));
		Assert.DoesNotContain("DE ", Caption(captions[0]).Item1);
		World.Step(World.TouchPin(0));
		MenuController2.instance.stageInfo.GetComponent<StageInfo>().Race();   // its Race button
		Engine.Frame(1f / 60f);
		Assert.Equal("loader_scene", Engine.ActiveScene);
		// The loading scene's caption is built after the switch and still shows English in Roboto,
		// so the choice carries into new scenes.
		Assert.Equal(("LOADING", "Roboto"), Caption(UnityEngine.Object.FindObjectOfType<TextController>()));
	}

	/// <summary>
	/// Returns text and font name as one pair so a single Assert.Equal checks both.
	/// </summary>
	static (string, string) Caption(TextController c)
	{
		var mesh = c.GetComponent<TextMesh>();
		return (mesh.text, mesh.font.name);
	}
}
