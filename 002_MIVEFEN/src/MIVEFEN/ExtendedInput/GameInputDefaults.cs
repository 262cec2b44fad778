/*
 * Fallback bindings in which each game key gets a keyboard code first and a generic pad button
 * second.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MIVEFEN.ExtendedInput
{
    public static class GameInputDefaults
    {
        /// <summary>
        /// Some codes are shared: Escape serves both Back and Pause, and JoystickButton0 serves
        /// both Accept and Nitro, so one press matches both game keys.
        /// </summary>
        public static readonly Dictionary<GameKey, KeyCode[]> mapping = new Dictionary<GameKey, KeyCode[]>
        {
            { GameKey.Back, new[]{KeyCode.Escape, KeyCode.JoystickButton1 } },
            { GameKey.Accept, new[]{ KeyCode.Return, KeyCode.JoystickButton0} },
            { GameKey.Pause, new[]{ KeyCode.Escape, KeyCode.JoystickButton7} },
            { GameKey.Throttle, new[]{ KeyCode.UpArrow, KeyCode.JoystickButton9} },
            { GameKey.Brake, new[]{ KeyCode.DownArrow, KeyCode.JoystickButton8} },
            { GameKey.Nitro, new[]{ KeyCode.LeftShift, KeyCode.JoystickButton0} },
            { GameKey.ChangeCam, new[]{ KeyCode.C, KeyCode.JoystickButton2} },
            { GameKey.MenuLeft, new[]{ KeyCode.LeftBracket, KeyCode.JoystickButton4} },
            { GameKey.MenuRight, new[]{ KeyCode.RightBracket, KeyCode.JoystickButton5} },
        };
    }
}
