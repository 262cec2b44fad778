/*
 * Scans for held keys and sorts key codes into kinds by the text of their enum names.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace MIVEFEN.ExtendedInput
{
    public static class GameInputUtils
    {
        private static KeyCode[] allKeys = new KeyCode[0];

        /// <summary>
        /// Caches every KeyCode value once, so the scans do not enumerate the enum again on each
        /// call.
        /// </summary>
        static GameInputUtils()
        {
            var keys = new List<KeyCode>();
            foreach (var k in Enum.GetValues(typeof(KeyCode)))
            {
                keys.Add((KeyCode) k);
            }
            allKeys = keys.ToArray();
        }

        public static List<KeyCode> GetAllPressedKeyCodes()
        {
            List<KeyCode> pressedKeyCodes = new List<KeyCode>();
            // Polls Input.GetKey for every code on each call, so the cost grows with the size of
            // the KeyCode enum.
            foreach (var key in allKeys)
            {
                if (Input.GetKey(key))
                {
                    pressedKeyCodes.Add(key);
                }
            }
            return pressedKeyCodes;
        }

        public static List<KeyCode> GetAllPressedKeyCodes(Predicate<KeyCode> validityPredicate)
        {
            List<KeyCode> pressedKeyCodes = new List<KeyCode>();
            foreach (var key in allKeys)
            {
                // The short-circuit && means the predicate runs only for keys that are held.
                if (Input.GetKey(key) && validityPredicate(key))
                {
                    pressedKeyCodes.Add(key);
                }
            }
            return pressedKeyCodes;
        }

        public static bool IsMouseKey(KeyCode keyCode)
        {
            return keyCode.ToString().Contains("Mouse");
        }

        public static bool IsPadKey(KeyCode keyCode)
        {
            // Matches both generic and numbered pad codes, for example JoystickButton0 and
            // Joystick2Button3.
            return keyCode.ToString().Contains("Joystick");
        }

        public static bool IsGenericPadKey(KeyCode keyCode)
        {
            return keyCode.ToString().Contains("JoystickButton");
        }

        public static bool IsSpecificPadKey(KeyCode keyCode)
        {
            var kc = keyCode.ToString();
            // Only pads 1 to 4 count; Joystick5Button0 contains none of these substrings and
            // returns false.
            return kc.Contains("Joystick1Button") || kc.Contains("Joystick2Button") || kc.Contains("Joystick3Button") || kc.Contains("Joystick4Button");
        }
    }
}
