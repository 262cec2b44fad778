using System;
using System.Collections.Generic;
using UnityEngine;
using MIVEFEN.ExtendedInput.Internal;

namespace MIVEFEN.ExtendedInput
{
    /// <summary>
    /// This class wraps the unity input.
    /// 
    /// Main features:
    /// - Stores all the input pairings in an abstract way, around the concept of a GameKey.
    /// - Saves and loads those mappings from PlayPrefs.
    /// 
    /// </summary>
    public static class GameInput
    {
        /// <summary>
        /// Counts entries Unity reports, which may include empty names for unplugged pads.
        /// </summary>
        public static int ConnectedControllerCount { get { return Input.GetJoystickNames().Length; } }

        /// <summary>
        /// Gets all the keys that are associated with one GameKey.
        /// 
        /// MAY CHANGE THE INDEX ORDER OF THE ARRAY THAT IS RETURNED!
        /// </summary>
        /// <param name="key">The GameKey you want to get the associated keys of.</param>
        /// <returns>An array of KeyCodes with all the KeyCodes associated to this game key.</returns>
        public static KeyCode[] GetKeys(GameKey key)
        {
            return inputKeys[key];
        }

        /// <summary>
        /// Returns null for Any and None, which have no single slot in the key array.
        /// </summary>
        public static KeyCode? GetKey(GameKey key, InputDeviceCode device)
        {
            if(device == InputDeviceCode.Any || device == InputDeviceCode.None)
            {
                return null;
            } else {
                return inputKeys[key][GetDeviceIndex(device)];
            }
        }

        /// <summary>
        /// Finds out if a certain key code is bound to any game key. (Can be used to remove keys from other game keys later)
        /// </summary>
        /// <param name="keyCode"></param>
        /// <returns></returns>
        public static bool IsKeyBound(KeyCode keyCode)
        {
            return inputKeys.IsKeyBound(keyCode);
        }

        /// <summary>
        /// Gets a list of all game keys that the passed in key code is currently bound to.
        /// </summary>
        /// <param name="keyCode"></param>
        /// <returns></returns>
        public static List<GameKey> GetBoundKeys(KeyCode keyCode)
        {
            return inputKeys.GetGameKeys(keyCode);
        }

        /// <summary>
        /// Sets one game key to a certain keycode.
        /// </summary>
        /// <param name="key">The game key to set.</param>
        /// <param name="keyCode">The KeyCode to set it to.</param>
        /// <param name="device">What device to set the key for</param>
        /// <param name="ignoreCollisions">Set to true if you don't want to swap</param>
        public static void SetKey(GameKey key, KeyCode keyCode, InputDeviceCode device, bool ignoreCollisions = false)
        {
            if(device == InputDeviceCode.Any || device == InputDeviceCode.None)
            {
                return;
            }
            SetKey(GetDeviceIndex(device), key, keyCode, !ignoreCollisions);
        }

        /// <summary>
        /// Sets one game key to a certain keycode.
        /// </summary>
        /// <param name="inputDevice">The device to set the key for.</param>
        /// <param name="key">The game key to set.</param>
        /// <param name="keyCode">The KeyCode to set it to.</param>
        /// <param name="swapExisting">True if the key should be swapped</param>
        private static void SetKey(int inputDevice, GameKey key, KeyCode keyCode, bool swapExisting)
        {
            // With swapping on, a game key already holding this key code on the same device
            // takes over the previous key code of the game key being set.
            if (swapExisting && IsKeyBound(keyCode))
            {
                foreach (GameKey other in GetBoundKeys(keyCode))
                {
                    if (other != key && inputKeys[other][inputDevice] == keyCode)
                    {
                        inputKeys.SwapKeys(key, other, inputDevice);
                    }
                }
            }
            inputKeys[key][inputDevice] = keyCode;

            // Saves on every call, even when no binding changed.
            Save();
        }

        /// <summary>
        /// Swaps two key inputs.
        /// 
        /// E.g: SwapKeys(GameInputKey.Jump, GameInputKey.Attack), will make sure that when you press what Jump was... Attack will be triggered and vice versa.
        /// </summary>
        /// <param name="key1">Key to swap</param>
        /// <param name="key2">The other key to swap</param>
        /// <param name="device">What device to set the key for</param>
        public static void SwapKeys(GameKey key1, GameKey key2, InputDeviceCode device)
        {
            // Unlike SetKey, Any and None are not filtered.
            inputKeys.SwapKeys(key1, key2, GetDeviceIndex(device));
            Save();
        }

        private static int GetDeviceIndex(InputDeviceCode device)
        {
            return (int)device;
        }

        /// <summary>
        /// Get the axis associated to a game axis.
        /// </summary>
        public static float GetAxis(GameAxis axis, bool raw = true)
        {
            // Uses StandardAxisGetter; AppleAxisGetter is not selected here.
            return axisGetter.GetAxis(axis, raw);
        }

        /// <summary>
        /// WARNING: This is not a very optimal testing function!
        /// 
        /// This method will check if ANY of the GameInputKeys is pressed.
        /// </summary>
        public static bool IsKeyPressed(GameKey gameKey)
        {
            return IsKeyPressed(inputKeys[gameKey]);
        }

        /// <summary>
        /// Checks if the key pressed, checks specific device
        /// </summary>
        /// <param name="gameKey">The game key to check</param>
        /// <param name="device">The device to check for</param>
        /// <returns></returns>
        public static bool IsKeyPressed(GameKey gameKey, InputDeviceCode device)
        {
            // Any checks every slot; a single device checks only its own slot.
            switch(device)
            {
                case InputDeviceCode.Any:
                    return IsKeyPressed(inputKeys[gameKey]);
                case InputDeviceCode.Keyboard:
                    return IsKeyPressed(inputKeys[gameKey][GetDeviceIndex(device)]);
                case InputDeviceCode.GamePad:
                    return IsKeyPressed(inputKeys[gameKey][GetDeviceIndex(device)]);
                case InputDeviceCode.None:
                default:
                    return false;
            }
        }

        private static bool IsKeyPressed(KeyCode[] keys)
        {
            bool result = false;
            for (int i = 0; i < keys.Length; i++)
            {
                if (IsKeyPressed(keys[i]))
                {
                    result = true;
                    break;
                }
            }
            return result;
        }

        private static bool IsKeyPressed(KeyCode key)
        {
            return Input.GetKey(key);
        }

        /// <summary>
        /// WARNING: This is not a very optimal testing function!
        /// 
        /// This method will check if ANY of the GameInputKeys is down.
        /// </summary>
        public static bool IsKeyDown(GameKey gameInputKey)
        {
            return IsKeyDown(inputKeys[gameInputKey]);
        }

        /// <summary>
        /// Checks if the key is down (pressed)
        /// </summary>
        /// <param name="gameKey">The game key to check</param>
        /// <param name="device">The device to check for</param>
        /// <returns></returns>
        public static bool IsKeyDown(GameKey gameKey, InputDeviceCode device)
        {
            switch (device)
            {
                case InputDeviceCode.Any:
                    return IsKeyDown(inputKeys[gameKey]);
                case InputDeviceCode.Keyboard:
                    return IsKeyDown(inputKeys[gameKey][GetDeviceIndex(device)]);
                case InputDeviceCode.GamePad:
                    return IsKeyDown(inputKeys[gameKey][GetDeviceIndex(device)]);
                case InputDeviceCode.None:
                default:
                    return false;
            }
        }

        private static bool IsKeyDown(KeyCode[] keys)
        {
            bool result = false;
            for (int i = 0; i < keys.Length; i++)
            {
                if (IsKeyDown(keys[i]))
                {
                    result = true;
                    break;
                }
            }
            return result;
        }

        private static bool IsKeyDown(KeyCode key)
        {
            return Input.GetKeyDown(key);
        }

        /// <summary>
        /// Sets all game key inputs to their default values.
        /// 
        /// NOTE: This is very limited use only... make more custom logic if you want to alter this.
        /// </summary>
        public static void ResetToDefaults()
        {
            ResetInputToDefaults();
        }

        /// <summary>
        /// Overwrites the stored preferences with the defaults.
        /// </summary>
        private static void ResetInputToDefaults()
        {
            inputKeys.Reset();
            Save();
        }

        /// <summary>
        /// Saves the current input mappings to the device.
        /// </summary>
        public static void Save()
        {
            PlayerPrefs.SetString(InputPrefsKey, inputKeys.GetSaveString());
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Attempts to load the input mappings from the device.
        /// </summary>
        public static void Load(Action<bool, string> onComplete = null)
        {
            string tmpInputKeys = PlayerPrefs.GetString(InputPrefsKey);
            // A missing preference returns an empty string, which means first run and loads
            // defaults without calling onComplete.
            if (string.IsNullOrEmpty(tmpInputKeys))
            {
                ResetInputToDefaults();
            }
            else
            {
                try
                {
                    inputKeys = InputKeys.FromString(tmpInputKeys);

                    if (onComplete != null) { onComplete(true, string.Empty); }
                }
                catch (Exception ex)
                {
                    // The callback runs before defaults are restored and saved, so stored bad data
                    // is replaced.
                    if (onComplete != null) { onComplete(false, ex.Message); }
                    ResetInputToDefaults();
                }
            }
        }

        public static string GetDebugString()
        {
            return inputKeys.GetDebugString();
        }

        private static string GetTag()
        {
            return "[GameInput] ";
        }

        /// <summary>
        /// PlayerPrefs key that holds the whole serialized mapping.
        /// </summary>
        private const string InputPrefsKey = "InputPrefs";

        private static InputKeys inputKeys = new InputKeys();

        private static AxisGetter axisGetter = new StandardAxisGetter();
        
    }
}
