using System;
using UnityEngine;
using MIVEFEN.ExtendedInput;
using MIVEFEN.ExtendedInput.Navigation;
using MIVEFEN.Rater.Example;
using static SceneKit;
using Id = TextsData.textId;

/// <summary>
/// The options side of NewMainMenu: OptionsPane (Options, which the race builds too) and
/// MenuController2's one- and two-button popups (the quit popup). The rater window lives in the
/// first scene with Rater (RaterWindow below).
/// Popup buttons get a navigation priority above the screen's, so the pad moves to them.
/// </summary>
public static partial class MenuScene
{
	const int PopupPriority = 50;

	static void BuildOptionsSide()
	{
		var menu = Pending<MenuController2>();
		Options<Button>();

		var two = Hidden("PopupTwoButtons", null, typeof(TwoButtonsPopupController));
		menu.popupTwoButtons = two.GetComponent<TwoButtonsPopupController>();
		TapAt<Button>("Left", two.transform, menu, "TwoButtonPopupLeft", new Vector3(-100, 0, 0), PopupPriority);
		TapAt<Button>("Right", two.transform, menu, "TwoButtonPopupRight", new Vector3(100, 0, 0), PopupPriority);
		var one = Hidden("PopupOneButton", null, typeof(OneButtonPopupController));
		menu.popupOneButton = one.GetComponent<OneButtonPopupController>();
		TapAt<Button>("Ok", one.transform, menu, "OneButtonPopupMid", Vector3.zero, PopupPriority);
		if (menu.profile == null) menu.profile = Hidden("Profile", null);
	}

	/// <summary>
	/// The options pane (its pane with the six steering buttons, the language button and the key
	/// binding group, and the InputBindingWindow with one InputBindingItem a rebindable key, held off
	/// until Rebind), with buttons of type T: the menu's Button, or the race's GameButton, whose taps
	/// play while the race is paused.
	/// </summary>
	public static OptionsPane Options<T>() where T : Component
	{
		var options = Add<OptionsPane>("OptionsPane");
		var pane = options.pane = Obj("Pane", options.transform);   // hidden by OptionsPane.Start
		Captions(pane.transform, Id.options_steering, Id.options_sensitivity, Id.options_sound, Id.options_music);
		Sizes["OptionsPane.selectBtn"] = 6;
		Sizes["OptionsPane.selectedBtn"] = 6;
		Sizes["OptionsPane.steeringSprite"] = 5;
		for (int i = 0; i < 6; i++)
			TapAt<T>("Steering" + (i + 1), pane.transform, options, "SetSteering" + (i + 1), new Vector3(-250 + 100 * i, 100, 0));
		TapAt<T>("Restore", pane.transform, options, "Restore", new Vector3(250, -50, 0));
		options.LanguageLabel = Obj("LanguageLabel", pane.transform);
		Captions(options.LanguageLabel.transform, Id.options_changeLanguage);
		TapAt<T>("Language", options.LanguageLabel.transform, options, "ChangeLang", new Vector3(-100, -50, 0));
		options.inputBindingGroup = Obj("InputBindingGroup", pane.transform);
		Captions(options.inputBindingGroup.transform, Id.options_keyBinding);
		TapAt<T>("Rebind", options.inputBindingGroup.transform, options, "RebindAction", new Vector3(100, -50, 0));

		var window = options.inputBindingWindow = Hidden("InputBindingWindow", pane.transform, typeof(InputBindingWindow)).GetComponent<InputBindingWindow>();
		window.throttleBind = BindItem<T>(window, GameKey.Throttle, 0);
		window.brakeBind = BindItem<T>(window, GameKey.Brake, 1);
		window.nitroBind = BindItem<T>(window, GameKey.Nitro, 2);
		window.camChangeBind = BindItem<T>(window, GameKey.ChangeCam, 3);
		window.pauseBind = BindItem<T>(window, GameKey.Pause, 4);
		TapAt<T>("Reset", window.transform, window, "ResetBindingsButtonAction", new Vector3(0, -200, 0));
		Captions(window.transform, Id.bindingTitle, Id.binding_reset);
		window.bindingKeyOverlay = Hidden("BindingKeyOverlay", window.transform);
		TapAt<T>("Cancel", window.bindingKeyOverlay.transform, window, "CancelInputAction", new Vector3(0, -100, 0), PopupPriority);
		window.invalidGroup = Hidden("InvalidKey", window.transform);
		return options;
	}

	/// <summary>A button of type T (Button, GameButton) calling method on control when tapped or accepted with the pad.</summary>
	static T TapAt<T>(string name, Transform parent, MonoBehaviour control, string method, Vector3 position, int priority = 1) where T : Component
	{
		var b = Tap<T>(name, parent, control, method);
		b.transform.localPosition = position;
		typeof(T).GetField("priority").SetValue(b, priority);
		return b;
	}

	/// <summary>A binding row: the item and its button (PressAction starts the key detection).</summary>
	static InputBindingItem BindItem<T>(InputBindingWindow window, GameKey key, int row) where T : Component
	{
		var item = Add<InputBindingItem>(key.ToString(), window.transform);
		item.parent = window;
		item.key = key;
		item.label = Obj("Label", item.transform, typeof(MeshRenderer), typeof(TextMesh)).GetComponent<TextMesh>();
		item.label.text = key.ToString();
		Wire(item.gameObject.AddComponent<T>(), item, "PressAction");
		item.transform.localPosition = new Vector3(0, 150 - 60 * row, 0);
		return item;
	}

	/// <summary>
	/// The rater popup of the first scene, held off under Rater (kept across scenes with it) until
	/// the rater shows it: Later, Low and High RaterButtons.
	/// </summary>
	public static GameObject RaterWindow(Transform rater)
	{
		var window = Hidden("RaterWindow", rater, typeof(RaterPopup));
		var popup = window.GetComponent<RaterPopup>();
		string[] answers = { "Later", "Low", "High" };
		for (int i = 0; i < answers.Length; i++)
		{
			var b = Tap<RaterButton>(answers[i], window.transform, popup, answers[i]);
			b.transform.localPosition = new Vector3(-150 + 150 * i, -100, 0);
			b.priority = PopupPriority;
		}
		return window;
	}

	/// <summary>Resources "NavigationVisualizer": the selection marker NavigationManager spawns.</summary>
	public static GameObject NavigationVisualizer()
	{
		return Prefab(() =>
		{
			var go = new GameObject("NavigationVisualizer");
			go.AddComponent<NavigationVisualizer>();
			return go;
		});
	}
}
