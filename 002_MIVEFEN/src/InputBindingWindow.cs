using System;
using System.Collections;
using System.Collections.Generic;
using MIVEFEN.ExtendedInput;
using MIVEFEN.ExtendedInput.Navigation;
using UnityEngine;

/// <summary>
/// Window for editing key bindings.
/// </summary>
public class InputBindingWindow : MonoBehaviour {

    #region Constants

    /// <summary>
    /// Frames ignored after detection starts, so the press that opened the rebind prompt is not
    /// read as the new binding.
    /// </summary>
    const int DetectDelayFrames = 15;

    #endregion Constants

    #region Editable properties

    /// <summary>
    /// The throttle bind.
    /// </summary>
    public InputBindingItem throttleBind;

    /// <summary>
    /// The brake bind.
    /// </summary>
    public InputBindingItem brakeBind;

    /// <summary>
    /// The nitro bind.
    /// </summary>
    public InputBindingItem nitroBind;

    /// <summary>
    /// The cam change bind.
    /// </summary>
    public InputBindingItem camChangeBind;

    /// <summary>
    /// The pause bind.
    /// </summary>
    public InputBindingItem pauseBind;

    /// <summary>
    /// The binding key overlay object.
    /// </summary>
    public GameObject bindingKeyOverlay;

    /// <summary>
    /// The binding key label text mesh.
    /// </summary>
    public TextMesh bindingKeyLabel;

    /// <summary>
    /// The invalid group object.
    /// </summary>
    public GameObject invalidGroup;

    #endregion Editable properties

    #region Public properties and methods

    /// <summary>
    /// Makes window visible.
    /// </summary>
    public void Show() {
        Refresh();
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Hides window.
    /// </summary>
    public void Hide() {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Determines whether this window is visible.
    /// </summary>
    public bool IsActive() {
        return gameObject.activeSelf;
    }

    /// <summary>
    /// Returns true when user is rebinding key.
    /// </summary>
    public bool IsRebinding() {
        return isDetectingKey;
    }

    #endregion Public properties and methods

    #region Private properties and methods

    bool isPauseRebindable = false;
    bool useOnlyGenericPadInputs = true;
    /// <summary>
    /// Reset to DetectDelayFrames on every StartKeyDetect; counts down once per Update while
    /// detecting.
    /// </summary>
    int detectDelayFramesToGo = DetectDelayFrames;
    bool isDetectingKey = false;
    GameKey waitingForGameKey;
    bool waitingForKeyboard;

    List<KeyCode> nonBindableKeys = new List<KeyCode>();

    /// <summary>
    /// Refresh the binding items.
    /// </summary>
    void Refresh() {
        // The window always shows gamepad bindings, matching ItemPressed which always starts
        // detection for the pad.
        throttleBind.SetKey(GameInput.GetKey(GameKey.Throttle, InputDeviceCode.GamePad));
        brakeBind.SetKey(GameInput.GetKey(GameKey.Brake, InputDeviceCode.GamePad));
        nitroBind.SetKey(GameInput.GetKey(GameKey.Nitro, InputDeviceCode.GamePad));
        camChangeBind.SetKey(GameInput.GetKey(GameKey.ChangeCam, InputDeviceCode.GamePad));
        // Pause stays hidden unless isPauseRebindable; its key is still set so the item is current
        // if it is shown.
        pauseBind.SetActive(isPauseRebindable);
        pauseBind.SetKey(GameInput.GetKey(GameKey.Pause, InputDeviceCode.GamePad));
    }

    /// <summary>
    /// Handles update event.
    /// </summary>
    void Update() {
        if (isDetectingKey) {
            if (detectDelayFramesToGo > 0) {
                detectDelayFramesToGo--;
                return;
            }
            // Detection acts only when exactly one usable key is down; zero or several keys leave
            // it waiting for the next frame.
            List<KeyCode> pressedKeyCodes = GetPressedKeys();

            if (pressedKeyCodes.Count == 1) {
                // Pressing the key already bound to this action on either device ends detection
                // with no change.
                if (IsSameKey(pressedKeyCodes[0])) {
                    CancelDetect();

                } else if (!IsKeyValid(pressedKeyCodes[0])) {
                    // Detection stays active after an invalid key, so the player can try another
                    // key while the warning shows.
                    ShowInvalidButton();

                } else {
                    SetCurrentKey(pressedKeyCodes[0]);
                }
            }
        }
    }

    /// <summary>
    /// Returns true when key is not reserved for other operations than
    /// gameplay button binding.
    /// </summary>
    bool IsKeyValid(KeyCode keyCode) {
        // Reject mouse keys.
        if (GameInputUtils.IsMouseKey(keyCode)) {
            return false;
        }
        // Reject pad keys for keyboard.
        if (waitingForKeyboard && GameInputUtils.IsPadKey(keyCode)) {
            return false;
        }
        // Reject keyboard keys for pads.
        if (!waitingForKeyboard && !GameInputUtils.IsPadKey(keyCode)) {
            return false;
        }
        // Reject non bindable keys.
        if (nonBindableKeys.Contains(keyCode)) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Returns true when same key is pressed again.
    /// </summary>
    /// <param name="keyCode">Key code.</param>
    bool IsSameKey(KeyCode keyCode) {
        // Matches either device's binding, so pressing the current keyboard key during a pad
        // rebind also cancels.
        return
            (GameInput.GetKey(waitingForGameKey, InputDeviceCode.Keyboard) is KeyCode cachedGameKeyForKeyboard && cachedGameKeyForKeyboard == keyCode) ||
            (GameInput.GetKey(waitingForGameKey, InputDeviceCode.GamePad) is KeyCode cachedGameKeyForGamepad && cachedGameKeyForGamepad == keyCode);
    }

    /// <summary>
    /// Gets the currently pressed keys that may be used for binding.
    /// </summary>
    /// <returns>The pressed key codes.</returns>
    List<KeyCode> GetPressedKeys() {

        // Returns true when key is not reserved for other operations than
        // gameplay button binding.
        bool IsPressedKeyValid(KeyCode keyCode) {
            // Reject pad keys.
            if (GameInputUtils.IsPadKey(keyCode) && !IsPadKeyValid(keyCode)) {
                return false;
            }
            return true;
        }

        // Returns true when pad key is not reserved for other operations than
        // gameplay button binding.
        bool IsPadKeyValid(KeyCode keyCode) {
            // Only one pad key family can pass, generic or specific, so one button is not reported
            // twice under two codes.
            if (useOnlyGenericPadInputs) {
                if (!GameInputUtils.IsGenericPadKey(keyCode)) {
                    return false;
                }
            } else {
                if (!GameInputUtils.IsSpecificPadKey(keyCode)) {
                    return false;
                }
            }
            return true;
        }

        return GameInputUtils.GetAllPressedKeyCodes(IsPressedKeyValid);
    }

    /// <summary>
    /// Sets the key from detection.
    /// </summary>
    /// <param name="keyCode">Key code.</param>
    void SetCurrentKey(KeyCode keyCode) {

        List<GameKey> boundGameKeys = GameInput.GetBoundKeys(keyCode);

        // Menu actions and None are ignored, so a key shared with a menu action is added alongside
        // it instead of being swapped.
        int index = boundGameKeys.FindIndex(key => { return !IsMenuKey(key); });

        GameKey? foundBoundGameKey = index == -1 ? null : (GameKey?)boundGameKeys[index];

        bool wasCurrentKeyBoundToGameKey = foundBoundGameKey.HasValue;

        InputDeviceCode deviceCode = waitingForKeyboard ? InputDeviceCode.Keyboard : InputDeviceCode.GamePad;

        if (wasCurrentKeyBoundToGameKey) {
            // When the key already drives another gameplay action, the two actions exchange keys
            // so neither is left unbound.
            GameInput.SwapKeys(foundBoundGameKey.Value, waitingForGameKey, deviceCode);
        } else {
            GameInput.SetKey(waitingForGameKey, keyCode, deviceCode, true);
        }

        FinishDetect();
    }

    /// <summary>
    /// Returns true when this is key used for menu.
    /// </summary>
    bool IsMenuKey(GameKey gameKey) {
        return gameKey == GameKey.Accept || gameKey == GameKey.None || gameKey == GameKey.MenuLeft || gameKey == GameKey.MenuRight;
    }

    /// <summary>
    /// Prepares the script for the reading of the new bindings.
    /// </summary>
    public void StartKeyDetect(bool keyboard, GameKey gameKey) {
        // The countdown must be reset before detection is enabled, or Update could read a key with
        // no delay.
        detectDelayFramesToGo = DetectDelayFrames;
        isDetectingKey = true;
        bindingKeyOverlay.SetActive(true);
        waitingForGameKey = gameKey;
        waitingForKeyboard = keyboard;

        // Stops menu navigation from acting on the key presses used for rebinding until
        // DelayedClearSuppression clears it.
        NavigationManager.SuppressedByRebind = true;
    }

    /// <summary>
    /// Finishes key detection.
    /// </summary>
    public void FinishDetect() {
        isDetectingKey = false;
        bindingKeyOverlay.SetActive(false);
        Refresh();

        // Suppression is lifted only after a short delay, so the key still held does not move menu
        // focus.
        StartCoroutine(DelayedClearSuppression());
    }

    /// <summary>
    /// Cancels key detection.
    /// </summary>
    public void CancelDetect() {
        isDetectingKey = false;
        bindingKeyOverlay.SetActive(false);

        StartCoroutine(DelayedClearSuppression());
    }

    /// <summary>
    /// Delayed unsuppression of navigation controls.
    /// To prevent sudden navigation by currently pressed key.
    /// </summary>
    IEnumerator DelayedClearSuppression() {
        float delay = 0.1f;
        // Real time is used so the delay still runs when timeScale is zero, as in a paused menu;
        // 0.1 s spans several frames.
        float t = Time.realtimeSinceStartup;
        while (delay > 0) {
            delay -= Time.realtimeSinceStartup - t;
            t = Time.realtimeSinceStartup;
            yield return null;
        }

        NavigationManager.SuppressedByRebind = false;
    }

    /// <summary>
    /// Shows the invalid button.
    /// </summary>
    void ShowInvalidButton() {
        invalidGroup.SetActive(true);
        StartCoroutine(DelayedHideInvalidButton());
    }

    /// <summary>
    /// Delayed hiding of invalid button.
    /// </summary>
    IEnumerator DelayedHideInvalidButton() {
        // Keeps the invalid warning up for about one real second; each invalid press starts
        // another coroutine, and the first one to finish hides it.
        float delay = 1;
        float t = Time.realtimeSinceStartup;
        while (delay > 0) {
            delay -= Time.realtimeSinceStartup - t;
            t = Time.realtimeSinceStartup;
            yield return null;
        }

        HideInvalidButton();
    }

    /// <summary>
    /// Hides the invalid button.
    /// </summary>
    void HideInvalidButton() {
        invalidGroup.SetActive(false);
    }

    /// <summary>
    /// Call when item is pressed.
    /// </summary>
    /// <param name="bindItem">The sender binding item.</param>
    public void ItemPressed(InputBindingItem bindItem) {
        bindingKeyLabel.text = bindItem.label.text;
        // Always a gamepad rebind; keyboard detection only happens through a direct
        // StartKeyDetect(true, ...).
        StartKeyDetect(false, bindItem.key);
    }

    /// <summary>
    /// Cancel input action callback.
    /// </summary>
    void CancelInputAction() {
        CancelDetect();
    }

    /// <summary>
    /// Resets the bindings to defaults.
    /// </summary>
    void ResetBindingsButtonAction() {
        GameInput.ResetToDefaults();
        Refresh();
    }

    #endregion Private properties and methods
}
