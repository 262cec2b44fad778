using System;
using UnityEngine;
using MIVEFEN.ExtendedInput;
using MIVEFEN.ExtendedInput.Navigation;
using MIVEFEN.Rater.Example;
using static SceneKit;
using Id = TextsData.textId;

/// <summary>
/// The options side of NewMainMenu: OptionsPane (its pane with the six steering buttons, the
/// language button and the key binding group), the InputBindingWindow with one InputBindingItem a
/// rebindable key (held off until Rebind), and MenuController2's one- and two-button popups (the
/// quit popup). The rater window lives in the first scene with Rater (RaterWindow below).
/// Popup buttons get a navigation priority above the screen's, so the pad moves to them.
/// </summary>
public static partial class MenuScene
{
	const int PopupPriority = 50;

	static void BuildOptionsSide()
	{
		var menu = Pending<MenuController2>();

		var options = Add<OptionsPane>("OptionsPane");
		var pane = options.pane = Obj("Pane", options.transform);   // hidden by OptionsPane.Start
		Captions(pane.transform, Id.options_steering, Id.options_sensitivity, Id.options_sound, Id.options_music);
		Sizes["OptionsPane.selectBtn"] = 6;
		Sizes["OptionsPane.selectedBtn"] = 6;
		Sizes["OptionsPane.steeringSprite"] = 5;
		for (int i = 0; i < 6; i++)
			Tap("Steering" + (i + 1), pane.transform, options, "SetSteering" + (i + 1), new Vector3(-250 + 100 * i, 100, 0));
		Tap("Restore", pane.transform, options, "Restore", new Vector3(250, -50, 0));
		options.LanguageLabel = Obj("LanguageLabel", pane.transform);
		Captions(options.LanguageLabel.transform, Id.options_changeLanguage);
		Tap("Language", options.LanguageLabel.transform, options, "ChangeLang", new Vector3(-100, -50, 0));
		options.inputBindingGroup = Obj("InputBindingGroup", pane.transform);
		Captions(options.inputBindingGroup.transform, Id.options_keyBinding);
		Tap("Rebind", options.inputBindingGroup.transform, options, "RebindAction", new Vector3(100, -50, 0));

		var window = options.inputBindingWindow = Hidden("InputBindingWindow", pane.transform, typeof(InputBindingWindow)).GetComponent<InputBindingWindow>();
		window.throttleBind = BindItem(window, GameKey.Throttle, 0);
		window.brakeBind = BindItem(window, GameKey.Brake, 1);
		window.nitroBind = BindItem(window, GameKey.Nitro, 2);
		window.camChangeBind = BindItem(window, GameKey.ChangeCam, 3);
		window.pauseBind = BindItem(window, GameKey.Pause, 4);
		Tap("Reset", window.transform, window, "ResetBindingsButtonAction", new Vector3(0, -200, 0));
		Captions(window.transform, Id.bindingTitle, Id.binding_reset);
		window.bindingKeyOverlay = Hidden("BindingKeyOverlay", window.transform);
		Tap("Cancel", window.bindingKeyOverlay.transform, window, "CancelInputAction", new Vector3(0, -100, 0)).priority = PopupPriority;
		window.invalidGroup = Hidden("InvalidKey", window.transform);

		var two = Hidden("PopupTwoButtons", null, typeof(TwoButtonsPopupController));
		menu.popupTwoButtons = two.GetComponent<TwoButtonsPopupController>();
		Tap("Left", two.transform, menu, "TwoButtonPopupLeft", new Vector3(-100, 0, 0)).priority = PopupPriority;
		Tap("Right", two.transform, menu, "TwoButtonPopupRight", new Vector3(100, 0, 0)).priority = PopupPriority;
		var one = Hidden("PopupOneButton", null, typeof(OneButtonPopupController));
		menu.popupOneButton = one.GetComponent<OneButtonPopupController>();
		Tap("Ok", one.transform, menu, "OneButtonPopupMid", Vector3.zero).priority = PopupPriority;
		if (menu.profile == null) menu.profile = Hidden("Profile", null);
	}

	/// <summary>A Button calling method on control when tapped or accepted with the pad.</summary>
	static Button Tap(string name, Transform parent, MonoBehaviour control, string method, Vector3 position)
	{
		var b = Tap<Button>(name, parent, control, method);
		b.transform.localPosition = position;
		return b;
	}

	/// <summary>A binding row: the item and its Button (PressAction starts the key detection).</summary>
	static InputBindingItem BindItem(InputBindingWindow window, GameKey key, int row)
	{
		var item = Add<InputBindingItem>(key.ToString(), window.transform);
		item.parent = window;
		item.key = key;
		item.label = Obj("Label", item.transform, typeof(MeshRenderer), typeof(TextMesh)).GetComponent<TextMesh>();
		item.label.text = key.ToString();
		item.gameObject.AddComponent<Button>();
		var b = item.GetComponent<Button>();
		b.control = item;
		b.methodName = "PressAction";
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
