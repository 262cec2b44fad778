/*
 * One row of the key-binding window: it shows a key name in keyNameDisplay and reports presses
 * back to its parent window.
 */
using System;
using MIVEFEN.ExtendedInput;
using UnityEngine;

public class InputBindingItem : MonoBehaviour
{
	public InputBindingWindow parent;
	public TextMesh label;
	public GameKey key;
	public TextMesh keyNameDisplay;

	public void SetKey(KeyCode? keyCode)
	{
		// A null key shows N/A. Joystick names are shortened, so Joystick1Button3 becomes Pad1B3.
		string text = (keyCode == null) ? "N/A" : keyCode.ToString();
		if (text.Contains("Joystick"))
		{
			text = text.Replace("Joystick", "Pad").Replace("Button", "B");
		}
		this.keyNameDisplay.text = text;
	}

	public void SetKey(KeyCode keyCode)
	{
		string text = keyCode.ToString();
		if (text.Contains("Joystick"))
		{
			text = text.Replace("Joystick", "Pad").Replace("Button", "B");
		}
		this.keyNameDisplay.text = text;
	}

	public void SetActive(bool active)
	{
		base.gameObject.SetActive(active);
	}

	private void PressAction()
	{
		this.parent.ItemPressed(this);
	}
}
