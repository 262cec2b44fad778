/*
 * Covers the options pane, pad key binding, pad menu navigation, scheduled notifications, the
 * rater and the Back key. The helpers chain: ChoosePadSteering passes the policy, chooses the pad
 * scheme and returns to the map, and OpenBinding then opens options and taps Rebind, which is
 * shown only under that scheme, so binding tests call them in that order. Tap finds a Button by
 * name, inactive ones included, and releases it; Relaunch boots again on the same saves and
 * returns to the map. State kept across relaunches is read from PrefsManager, GameInput and
 * PlayerPrefs.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using MIVEFEN.ExtendedInput;
using MIVEFEN.ExtendedInput.Navigation;
using MIVEFEN.Rater.Example;
using MIVEFEN.Rater.Standard;
using Xunit;

/// <summary>J21-J26: options, key and pad binding, pad navigation, notifications, the rater, back and quit.</summary>
public class OptionsTests
{
	/// <summary>A new launch on the same saves, up to the main menu.</summary>
	static void Relaunch(World w)
	{
		w.Restart();
		World.Step("wait 5");
		// The map is reached again before the caller opens panes on it.
		World.ToMap();
	}

	/// <summary>A tap on the scene's Button of that name under parent, then the button's lock time.</summary>
	static void Tap(GameObject parent, string name)
	{
		// Inactive children are searched too; First throws when no button has that name, failing
		// the test at once.
		parent.GetComponentsInChildren<Button>(true).First(b => b.name == name).OnTouchUp();
		World.Step("wait 1");
	}

	static OptionsPane OpenOptions()
	{
		World.Step("call MenuController2.ShowOptions");
		return OptionsPane.instance;
	}

	/// <summary>Past the policy, the pad scheme chosen in the options, back on the map.</summary>
	static void ChoosePadSteering()
	{
		World.PastPolicy();
		// Steering5 is the pad scheme; Escape then closes the options.
		Tap(OpenOptions().pane, "Steering5");
		World.Step("key Escape");
	}

	/// <summary>The options opened and their Rebind tapped: the binding window is up.</summary>
	static OptionsPane OpenBinding()
	{
		var options = OpenOptions();
		// The Rebind button lives in inputBindingGroup, which is shown only for the pad scheme.
		Tap(options.inputBindingGroup, "Rebind");
		return options;
	}

	[Fact]
	public void J21_Steering_starts_from_the_default_is_saved_and_marked_on_the_next_start()
	{
		using var w = new World();
		World.PastPolicy();
		Assert.Equal(1, PrefsManager.prefsContainer.steering);          // defaultSteering buttons_auto
		Assert.Equal(0, PrefsManager.prefsContainer.acceleration);
		var options = OpenOptions();
		// Button names count from 1 and selectedBtn from 0, so the default marks selectedBtn[1],
		// the Steering2 button.
		Assert.True(options.selectedBtn[1].activeSelf);
		Tap(options.pane, "Steering3");
		Assert.Equal(TextsData.GetText("steering_tilt_man_acc"), options.steeringTitle.text);
		Relaunch(w);
		// Steering3 means tilt with manual acceleration, saved as steering 0 and acceleration 1.
		Assert.Equal(0, PrefsManager.prefsContainer.steering);
		Assert.Equal(1, PrefsManager.prefsContainer.acceleration);
		options = OpenOptions();
		// Only the chosen scheme is marked: Steering3 lights selectedBtn[2].
		Assert.Equal(new[] { false, false, true, false, false, false }, options.selectedBtn.Select(b => b.activeSelf));
		Assert.False(options.inputBindingGroup.activeSelf);              // binding only for the pad
	}

	[Fact]
	public void J21_Language_switches_between_the_device_language_and_English()
	{
		// Only two German texts differ from English, enough to see which table is active.
		using var w = World.German(t => t.Replace("loading\tLOADING", "loading\tLADEN").Replace("options_langLocal\tLOCAL", "options_langLocal\tDEUTSCH"));
		World.PastPolicy();
		Assert.Equal("LADEN", TextsData.GetText("loading"));
		var options = OpenOptions();
		Assert.True(options.LanguageLabel.activeSelf);
		Assert.Equal("DEUTSCH", options.language.text);
		// The Language button toggles between English and the device language.
		Tap(options.LanguageLabel, "Language");
		Assert.Equal("LOADING", TextsData.GetText("loading"));
		Assert.Equal("LOCAL", options.language.text);                    // refreshed by languageChangedEvent
		Assert.True(PrefsManager.prefsContainer.langEng);
		// English is also remembered under the PlayerPrefs language key.
		Assert.Equal("english", PlayerPrefs.GetString("language"));
		Tap(options.LanguageLabel, "Language");
		Assert.Equal("LADEN", TextsData.GetText("loading"));
		Assert.False(PrefsManager.prefsContainer.langEng);
	}

	[Fact]
	public void J22_Pad_binding_swap_and_reset_are_saved_and_come_back()
	{
		using var w = new World();
		ChoosePadSteering();
		var options = OpenBinding();                                      // the pad scheme offers binding
		var window = options.inputBindingWindow;
		Assert.True(window.IsActive());
		// Tapping a binding waits for the next pad key, here button 3, shown as PadB3.
		Tap(window.gameObject, "Brake");
		World.Step("key JoystickButton3");
		Assert.Equal("PadB3", window.brakeBind.keyNameDisplay.text);
		Tap(window.gameObject, "Brake");
		World.Step("key JoystickButton2");                                 // ChangeCam's key: the two swap
		Assert.Equal("PadB2", window.brakeBind.keyNameDisplay.text);
		Assert.Equal("PadB3", window.camChangeBind.keyNameDisplay.text);
		Relaunch(w);
		// After a relaunch the swap is read back from the InputPrefs JSON.
		Assert.Equal(KeyCode.JoystickButton2, GameInput.GetKey(GameKey.Brake, InputDeviceCode.GamePad));
		Assert.Equal(KeyCode.JoystickButton3, GameInput.GetKey(GameKey.ChangeCam, InputDeviceCode.GamePad));
		Assert.Contains("\"keyCodes\"", PlayerPrefs.GetString("InputPrefs"));
		// Reset restores the default pad keys: button 8 for Brake and 2 for ChangeCam.
		Tap(OpenBinding().inputBindingWindow.gameObject, "Reset");
		Relaunch(w);
		Assert.Equal(KeyCode.JoystickButton8, GameInput.GetKey(GameKey.Brake, InputDeviceCode.GamePad));
		Assert.Equal(KeyCode.JoystickButton2, GameInput.GetKey(GameKey.ChangeCam, InputDeviceCode.GamePad));
	}

	[Fact]
	public void J22_Binding_waits_past_a_keyboard_key_and_Back_cancels_it()
	{
		using var w = new World();
		ChoosePadSteering();
		var options = OpenBinding();
		var window = options.inputBindingWindow;
		Tap(window.gameObject, "Nitro");
		World.Step("key X");                                               // not a pad key
		// A keyboard key shows the invalid note and the window keeps waiting for a pad key.
		Assert.True(window.invalidGroup.activeSelf);
		Assert.True(window.IsRebinding());
		World.Step("key Escape");                                          // Back swallowed while waiting
		Assert.True(window.IsActive());
		Assert.True(options.pane.activeSelf);
		Tap(window.bindingKeyOverlay, "Cancel");
		Assert.False(window.IsRebinding());
		// Cancel leaves Nitro on its default, button 0.
		Assert.Equal(KeyCode.JoystickButton0, GameInput.GetKey(GameKey.Nitro, InputDeviceCode.GamePad));
	}

	[Fact]
	public void J23_Pad_selects_the_quit_popup_moves_right_and_accepts()
	{
		using var w = new World();
		ChoosePadSteering();
		w.Restart();                                                       // the relaunch opens the daily wheel
		// Naming a joystick makes the pad count as connected, so navigation reacts to the stick.
		Input.SetJoystickNames("Gamepad");
		// The stick is released to zero after each push so every push moves the selection once.
		World.Step("wait 1.5", "stick -1 -1", "wait 0.3", "stick 0");
		Assert.False(InstantVideo.instance.shown);
		Assert.Equal("BuySpin", ((Component)NavigationManager.CurrentItem).name);   // the hidden promo is no pad item
		World.Step("stick 1 1", "wait 0.3", "stick 0", "key JoystickButton0", "wait 11", "key JoystickButton1", "wait 2");   // spin, then the map
		Assert.True(InstantVideo.instance.shown);
		// Up, then left, brings the selection to a map button.
		World.Step("stick 0 -1", "wait 0.3", "stick 0", "stick -1", "wait 0.3", "stick 0");
		Assert.IsType<ButtonNew>(NavigationManager.CurrentItem);          // shown on the map, it is one again
		World.Step("key JoystickButton1");                                 // the pad's Back
		var popup = MenuController2.instance.popupTwoButtons;
		Assert.True(popup.gameObject.activeSelf);
		// The quit popup opens with Left selected; a brief horizontal push moves to Right.
		Assert.Equal("Left", ((Component)NavigationManager.CurrentItem).name);
		Input.SetAxis("Horizontal", 1f);
		World.Step("wait 0.1");
		Input.SetAxis("Horizontal", 0f);
		Assert.Equal("Right", ((Component)NavigationManager.CurrentItem).name);
		World.Step("key Return");                                          // with a pad only its Accept counts
		Assert.False(Engine.QuitRequested);
		World.Step("key JoystickButton0");
		Assert.True(Engine.QuitRequested);
	}

	[Fact]
	public void J23_Menu_keys_do_not_navigate_outside_the_pad_scheme()
	{
		using var w = new World();
		World.PastPolicy();
		// Without the pad scheme Escape still opens the quit popup, but arrows and Return neither
		// select nor accept.
		World.Step("key Escape", "key RightArrow", "key Return");
		Assert.Null(NavigationManager.CurrentItem);
		Assert.True(MenuController2.instance.popupTwoButtons.gameObject.activeSelf);
	}

	[Fact]
	public void J24_Reminders_are_scheduled_at_session_start_and_for_the_daily_race()
	{
		using var w = new World();
		World.PastPolicy();
		var now = DateTime.Now;
		var back = NotificationsAndroid.scheduled.OrderBy(n => n.id).ToList();
		// A session start schedules reminders 5 and 6 only.
		Assert.Equal(new[] { 5, 6 }, back.Select(n => n.id));
		// Started at any time on day d, they fire at 19:00 on day d+3 and day d+4.
		Assert.Equal(now.Date.AddDays(3).AddHours(19), back[0].timeToFire);
		Assert.Equal(now.Date.AddDays(4).AddHours(19), back[1].timeToFire);
		Assert.Contains(back[0].title, new[] { TextsData.GetText("notification1_title"), TextsData.GetText("notification2_title") });
		Assert.Equal(TextsData.GetText("notification2_status"), back[1].status);
		// Starting the daily race schedules reminders 1 to 3 at 08:00 on each of the next three
		// days.
		World.Step("call DailyRaceController.TryStartDaily", "call StageInfo.Race");
		var daily = NotificationsAndroid.scheduled.Where(n => n.id <= 3).OrderBy(n => n.id).ToList();
		Assert.Equal(new[] { 1, 2, 3 }, daily.Select(n => n.id));
		Assert.Equal(now.Date.AddDays(1).AddHours(8), daily[0].timeToFire);
		Assert.Equal(now.Date.AddDays(3).AddHours(8), daily[2].timeToFire);
		Assert.Equal(TextsData.GetText("notification_newDaily_title"), daily[1].title);
		Notifications.Set();                                               // the next session start replaces 5 and 6
		// Three daily reminders plus 5 and 6 make five, so the second Set replaced them rather
		// than adding two more.
		Assert.Equal(5, NotificationsAndroid.scheduled.Count);
	}

	[Fact]
	public void J25_Rater_shows_after_enough_sessions_and_wins_and_stops_once_rated()
	{
		using var w = new World();
		World.PastPolicy();
		// Three wins in the first session are not enough.
		for (int i = 0; i < 3; i++) Rater.instance.AddGameWin();
		World.Step("call MenuController2.ShowGarage");
		Assert.False(Rater.instance.raterWindow.activeSelf);              // first session: too early
		Relaunch(w);
		// Session counts launches: one relaunch makes it 2.
		Assert.Equal(2, SessionInfo.Session);
		for (int i = 0; i < 3; i++) Rater.instance.AddGameWin();
		// A loss as the last result blocks the rater; one more win opens it.
		Rater.instance.AddGameLoose();
		World.Step("call MenuController2.ShowGarage");
		Assert.False(Rater.instance.raterWindow.activeSelf);              // the last race was lost
		World.Step("key Escape");
		Rater.instance.AddGameWin();
		World.Step("call MenuController2.ShowGarage");
		Assert.True(Rater.instance.raterWindow.activeSelf);
		Assert.True(MenuController2.instance.isMainMap());                // the rater comes first
		World.Step("call RaterPopup.High", "wait 1");
		Assert.False(Rater.instance.raterWindow.activeSelf);
		Assert.Equal("garage", World.Show("MenuController2.currentPane").ToString());      // then on to the garage
		// The high answer is saved as 2.
		Assert.Equal(2, PlayerPrefs.GetInt("RaterAnswer"));
		Relaunch(w);
		// Two more sessions would be enough to ask again after Later, so asking nothing here shows
		// a rating stops it for good.
		Relaunch(w);
		for (int i = 0; i < 3; i++) Rater.instance.AddGameWin();
		World.Step("call MenuController2.ShowGarage");
		Assert.False(Rater.instance.raterWindow.activeSelf);              // rated: never again
	}

	[Fact]
	public void J25_A_won_daily_race_counts_one_win_for_the_rater()
	{
		// Booting is held back so the daily table can be edited first.
		using var w = new World(boot: false);
		// The header line is kept; on every other line column 3 becomes distance and column 4
		// becomes 1, counting columns from 0.
		w.Table("DAILY_RACE.txt", t => string.Join("\n", t.Split('\n').Select((l, i) => i == 0 ? l
			: string.Join("\t", l.Split('\t').Select((c, j) => j == 3 ? "distance" : j == 4 ? "1" : c)))));   // any run wins
		Program.Boot(w.DataPath, 7);
		World.PastPolicy();
		World.Step("call DailyRaceController.TryStartDaily", "call StageInfo.Race", "wait 4", "call Boosts.Race");
		// Up to 90 seconds for the race to end in the results window.
		Assert.True(World.RunUntil(() => ResultWindow2.instance != null, 90));
		Assert.Equal(1, PrefsManager.prefsContainer.dailyCompleted);
		// The won daily race counts as one game, one balance point and one win in a row.
		Assert.Equal((1, 1, 1), (SessionInfo.GameCounter, SessionInfo.GameBalance, SessionInfo.WonInARow));
	}

	[Fact]
	public void J25_J26_Back_on_the_rater_means_later_and_it_asks_again_two_sessions_on()
	{
		using var w = new World();
		World.PastPolicy();
		Relaunch(w);
		for (int i = 0; i < 3; i++) Rater.instance.AddGameWin();
		// Escape on the open rater counts as Later: RaterLater becomes 1 and no answer is stored.
		World.Step("call MenuController2.ShowGarage", "key Escape");
		Assert.False(Rater.instance.raterWindow.activeSelf);
		Assert.Equal(1, PlayerPrefs.GetInt("RaterLater"));
		Assert.Equal(0, PlayerPrefs.GetInt("RaterAnswer"));
		Relaunch(w);                                                      // session 3: too soon
		for (int i = 0; i < 3; i++) Rater.instance.AddGameWin();
		World.Step("call MenuController2.ShowGarage");
		Assert.False(Rater.instance.raterWindow.activeSelf);
		Relaunch(w);                                                      // session 4
		for (int i = 0; i < 3; i++) Rater.instance.AddGameWin();
		World.Step("call MenuController2.ShowGarage");
		Assert.True(Rater.instance.raterWindow.activeSelf);
	}

	[Fact]
	public void J26_Back_closes_one_layer_per_press_and_the_quit_popup_quits()
	{
		using var w = new World();
		ChoosePadSteering();
		var options = OpenBinding();
		// Each Escape removes one layer: binding window, options, then the quit popup opens and
		// the next Escape closes it.
		World.Step("key Escape");
		Assert.False(options.inputBindingWindow.IsActive());
		Assert.True(options.pane.activeSelf);
		World.Step("key Escape");
		Assert.False(options.pane.activeSelf);
		Assert.True(MenuController2.instance.isMainMap());
		var popup = MenuController2.instance.popupTwoButtons;
		World.Step("key Escape");
		Assert.True(popup.gameObject.activeSelf);
		Assert.Equal(TextsData.GetText("popupTitle_quit"), popup.headline.text);
		World.Step("key Escape");
		Assert.False(popup.gameObject.activeSelf);
		Assert.False(Engine.QuitRequested);
		World.Step("key Escape");
		// Right on the quit popup is the quit answer.
		Tap(popup.gameObject, "Right");
		Assert.True(Engine.QuitRequested);
	}
}
