/*
 * Holds the live key bindings, mapping each GameKey to an array of KeyCodes indexed by input
 * device, and converts them to and from JSON. The constructor seeds the mapping from
 * GameInputDefaults and fixes definedKeys, which gives the order in which every lookup scans.
 * Reset copies defaults back into the existing arrays. GetSaveString and FromString move bindings
 * through the saves list of KeySave entries.
 */
using System;
using System.Collections.Generic;
using MIVEFEN.ExtendedInput.Extensions.Printables;
using MIVEFEN.LitJson;
using UnityEngine;

namespace MIVEFEN.ExtendedInput.Internal
{
  public class InputKeys
  {
    public readonly int version = 1;
    Dictionary<GameKey, KeyCode[]> currentMapping;
    [JsonInclude]
    List<KeySave> saves;
    /// <summary>
    /// Order of keys as enumerated from the defaults; GetGameKey returns the first match in this
    /// order.
    /// </summary>
    GameKey[] definedKeys;

    public InputKeys()
    {
      currentMapping = new Dictionary<GameKey, KeyCode[]>(new GameKeyEqualityComparer());
      List<GameKey> definedKeyList = new List<GameKey>();

      foreach (KeyValuePair<GameKey, KeyCode[]> item in GameInputDefaults.mapping)
      {
        // Each default array is cloned so that SetKey, SwapKeys and Reset never write into
        // GameInputDefaults.mapping itself.
        currentMapping[item.Key] = item.Value.Clone() as KeyCode[];
        definedKeyList.Add(item.Key);
      }

      definedKeys = definedKeyList.ToArray();
    }

    /// <summary>
    /// Returns the live array, so writing through it changes the binding; an unknown key yields
    /// null.
    /// </summary>
    public KeyCode[] this[GameKey key]
    {
      get
      {
        KeyCode[] value = null;
        if (currentMapping.TryGetValue(key, out value))
        {
          return value;
        }

        return null;
      }
    }

    /// <summary>
    /// inputDevice indexes the binding array directly; it must be within that array's length, and
    /// key must be mapped.
    /// </summary>
    public void SetKey(int inputDevice, GameKey key, KeyCode keyCode)
    {
      this[key][inputDevice] = keyCode;
    }

    public bool IsKeyBound(KeyCode keyCode)
    {
      for (int i = 0; i < definedKeys.Length; i++)
      {
        if (IsKeyBound(definedKeys[i], keyCode))
        {
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// key must have a mapping, since a null array from the indexer cannot be iterated.
    /// </summary>
    public bool IsKeyBound(GameKey key, KeyCode keyCode)
    {
      foreach (KeyCode item in this[key])
      {
        if (item == keyCode)
        {
          return true;
        }
      }

      return false;
    }

    public GameKey? GetGameKey(KeyCode keyCode)
    {
      for (int i = 0; i < definedKeys.Length; i++)
      {
        if (IsKeyBound(definedKeys[i], keyCode))
        {
          return definedKeys[i];
        }
      }

      return null;
    }

    /// <summary>
    /// Unlike GetGameKey, collects every defined key bound to keyCode, in definedKeys order; the
    /// list is empty when none match.
    /// </summary>
    public List<GameKey> GetGameKeys(KeyCode keyCode)
    {
      List<GameKey> ret = new List<GameKey>();
      for (int i = 0; i < definedKeys.Length; i++)
      {
        if (IsKeyBound(definedKeys[i], keyCode))
        {
          ret.Add(definedKeys[i]);
        }
      }

      return ret;
    }

    /// <summary>
    /// Both codes are read before either write, so the exchange does not lose a value.
    /// </summary>
    public void SwapKeys(GameKey key1, GameKey key2, int inputDevice)
    {
      KeyCode key1Code = this[key1][inputDevice];
      KeyCode key2Code = this[key2][inputDevice];

      this[key1][inputDevice] = key2Code;
      this[key2][inputDevice] = key1Code;
    }

    /// <summary>
    /// Writes indices 0 and 1 into the existing arrays rather than replacing them, so arrays
    /// already handed out by the indexer see the reset. Each default key must be in currentMapping
    /// and each array needs at least two slots.
    /// </summary>
    public void Reset()
    {
      foreach (KeyValuePair<GameKey, KeyCode[]> defaultMapping in GameInputDefaults.mapping)
      {
        KeyCode[] mapping = currentMapping[defaultMapping.Key];
        mapping[0] = defaultMapping.Value[0];
        mapping[1] = defaultMapping.Value[1];
      }
    }

    public string GetSaveString()
    {
      // saves is rebuilt from currentMapping right before serializing, so the JSON reflects
      // current bindings rather than an earlier snapshot.
      saves = new List<KeySave>();
      foreach (KeyValuePair<GameKey, KeyCode[]> mapping in currentMapping)
      {
        saves.Add(new KeySave(mapping.Key, mapping.Value));
      }

      return JsonMapper.ToJson(this);
    }

    public static InputKeys FromString(string saveString)
    {
      InputKeys inputKeys = JsonMapper.ToObject<InputKeys>(saveString);
      // Each saved entry replaces the mapping entry for its key with the saved array itself; keys
      // without a saved entry are left untouched.
      foreach (KeySave save in inputKeys.saves)
      {
        inputKeys.currentMapping[save.key] = save.keyCodes;
      }

      return inputKeys;
    }

    public string GetDebugString()
    {
      // Produces one line per defined key, in the form "Key - { codes }", inside a vertical list.
      return definedKeys.ToPrintableString(definedKey => definedKey.ToString() + " - " + this[definedKey].ToPrintableString(), PrintDir.Vertical);
    }
  }

  /// <summary>
  /// Pairs one GameKey with its device-indexed KeyCodes for serialization; the parameterless
  /// constructor lets a deserializer create it.
  /// </summary>
  [Serializable]
  public class KeySave
  {
    public GameKey key;
    public KeyCode[] keyCodes;

    public KeySave()
    {
    }

    public KeySave(GameKey key, KeyCode[] keyCodes)
    {
      this.key = key;
      this.keyCodes = keyCodes;
    }
  }
}
