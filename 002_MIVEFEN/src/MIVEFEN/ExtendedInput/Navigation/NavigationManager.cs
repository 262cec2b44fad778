/*
 * Moves a single selection among registered INavigatable items using directional input, keeping
 * all state in static fields behind one hidden GameObject. Create must run first, since selection
 * calls the visualizer it spawns. While Active is true, no suppression flag is set and the
 * steering pref is 2, Update runs a fixed sequence each frame. It refreshes controller presence,
 * auto-selects when nothing is selected, and counts down input suppression. It then reads the
 * analog direction, selects the best-scoring item that way, and fires Accept. Items join and leave
 * through RegisterItem and DeregisterItem.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MIVEFEN.ExtendedInput.Navigation
{
  public class NavigationManager : MonoBehaviour
  {
    /// <summary>
    /// Used only to make Create idempotent.
    /// </summary>
    static NavigationManager instance;
    static List<INavigatable> items = new List<INavigatable>();
    static INavigatable currentItem;
    static Vector2 lastItemPosition;
    static INavigatable nextItem;
    static Vector2 inputDirection;

    /// <summary>
    /// A newly registered item more than 30 priority points above the current one takes the
    /// selection. Directional search skips items more than 30 points below the current one.
    /// </summary>
    static int forceSelectionPriorityThreshold = 30;
    static float lastFrameTime;
    /// <summary>
    /// Seconds left before held input may navigate again; restarted to inputSeparationDelay on
    /// every navigation.
    /// </summary>
    static float inputSeparationTime;
    static float inputSeparationDelay = .5f;
    static bool inputSuppressed;
    static NavigationVisualizer visualizer;
    /// <summary>
    /// Counts down in enabled frame time; controller presence is rechecked each time it reaches
    /// zero.
    /// </summary>
    static float controllerCheckTime = 1f;
    /// <summary>
    /// Holds the value from the previous refresh and stays unchanged until the next one, about a
    /// second later.
    /// </summary>
    static bool anyControllersWereConnected;
    static bool anyControllersConnected;

    /// <summary>
    /// Codes held during the last change in the held set, maintained by DetectPressedKeyOrButton.
    /// </summary>
    List<KeyCode> keys = new List<KeyCode>();
    List<KeyCode> newKeys = new List<KeyCode>();
    static bool logKeys = true;

    public static INavigatable CurrentItem
    {
      get { return currentItem; }
    }

    /// <summary>
    /// Non-null only inside SelectItem, between storing the target and making it current.
    /// </summary>
    static bool HasNextItem
    {
      get { return nextItem != null; }
    }

    public static Vector2 LastInputDirection
    {
      get { return inputDirection; }
    }

    // when Active, sets selection
    // controls enable/disable of navigation
    public static bool Active { get; set; }

    // whether navigation is suppressed for various reasons
    // combined via an OR operation to disable navigation
    public static bool SuppressedByRebind { get; set; }
    public static bool SuppressedByRaceLoader { get; set; }
    public static bool SuppressedByGame { get; set; }

    static bool Suppressed
    {
      get { return SuppressedByRebind || SuppressedByRaceLoader || SuppressedByGame; }
    }

    static bool Enabled
    {
      get { return Active && !Suppressed; }
    }

    /// <summary>
    /// A second call returns at once, even with a different parent.
    /// </summary>
    public static void Create(Transform parent = null)
    {
      if (instance)
      {
        return;
      }

      GameObject go = new GameObject("NavigationManager");
      DontDestroyOnLoad(go);

      instance = go.AddComponent<NavigationManager>();

      if (parent)
      {
        go.transform.parent = parent;
      }

      // Spawned before any selection can happen, because SelectItem and DeselectCurrentItem call
      // visualizer.Set without a check.
      visualizer = NavigationVisualizer.Spawn(instance.transform);
      Active = true;

      GameInput.Load(GameInputLoadComplete);
    }

    /// <summary>
    /// Stays null unless GameInput.Load reports failure.
    /// </summary>
    public static string loadError;

    static void GameInputLoadComplete(bool success, string errorMessage)
    {
      if (!success)
      {
        loadError = errorMessage;
      }
    }

    public static void AcceptCurrentItem()
    {
      if (currentItem != null)
      {
        currentItem.NaviAccept();
      }
    }

    /// <summary>
    /// Registering twice is ignored. With nothing selected, registration never selects;
    /// auto-selection in Update handles that. With current priority 10, a new item of priority 41
    /// (difference 31) is selected, but one of priority 40 is not.
    /// </summary>
    public static void RegisterItem(INavigatable item)
    {
      if (!items.Contains(item))
      {
        items.Add(item);
        if ((currentItem != null) && ((item.GetNaviPriority() - currentItem.GetNaviPriority()) > forceSelectionPriorityThreshold))
        {
          SelectItem(item);
        }

        RefreshDebugList();
      }
    }

    /// <summary>
    /// Deselects first so NaviDeselect reaches the item before it leaves the list. The debug list
    /// refreshes even when the item was never registered.
    /// </summary>
    public static void DeregisterItem(INavigatable item)
    {
      if (item == currentItem)
      {
        DeselectCurrentItem();
      }

      if (items.Contains(item))
      {
        items.Remove(item);
      }

      RefreshDebugList();
    }

    // called to navigate to an item if you cannot terminate the processing of input
    // e.g. If multiple folders are open that contain navigatable items, use this
    // because no folder terminates another folder's input processing, so input processing
    // will also continue into inactive folders. In this case, it is not sufficient to
    // navigate to an item, we only want the most recent folder to actually accept the nav
    // hence we assign here priority to the latest call rather than the earliest
    public static void ForceNavigateTo(INavigatable item, bool onlyIfSelected = true)
    {
      // the latest request always takes priority here so we assign right away
      if (HasNextItem)
      {
        nextItem = item;
      }
      else if (!onlyIfSelected || (currentItem != null))
      {
        SelectItem(item);
      }
    }

    // called explicitly when invoking a navigation from outside
    // this is also component global and not bound to a specific item
    public static void ForceNavigateInDirection(Vector2 inputDir)
    {
      // Stored so that LastInputDirection reports it; navigating also arms input suppression,
      // exactly as stick input does.
      inputDirection = inputDir;
      NavigateInDirection(inputDirection);
    }

    static void DeselectCurrentItem()
    {
      if (currentItem != null)
      {
        currentItem.NaviDeselect();
      }

      currentItem = null;
      // Passing null moves the indicator away and shows priority 0.
      visualizer.Set(currentItem);
    }

    /// <summary>
    /// Ties go to the first item in list order, because only a strictly higher priority replaces
    /// the candidate.
    /// </summary>
    static void SelectHighestPriorityItem()
    {
      int priority = int.MinValue;
      INavigatable item = null;

      foreach (INavigatable navItem in items)
      {
        int current = navItem.GetNaviPriority();
        if (current > priority)
        {
          priority = current;
          item = navItem;
        }
      }

      if (item != null)
      {
        SelectItem(item);
      }
    }

    /// <summary>
    /// One pass finds the maximum priority and a second collects every item with it, in list order.
    /// </summary>
    static List<INavigatable> GetHighestPriorityItems()
    {
      List<INavigatable> highestPriorityItems = new List<INavigatable>();
      if (items.Count < 1)
      {
        return highestPriorityItems;
      }

      int priority = int.MinValue;

      foreach (INavigatable item in items)
      {
        int current = item.GetNaviPriority();
        if (current > priority)
        {
          priority = current;
        }
      }

      foreach (INavigatable item in items)
      {
        if (item.GetNaviPriority() == priority)
        {
          highestPriorityItems.Add(item);
        }
      }

      return highestPriorityItems;
    }

    static void SelectItem(INavigatable item)
    {
      // nextItem is set before NaviDeselect runs, so a ForceNavigateTo made from inside that
      // callback replaces the target through the HasNextItem branch.
      nextItem = item;
      DeselectCurrentItem();
      currentItem = nextItem;
      currentItem.NaviSelect();
      visualizer.Set(currentItem);
      // Recorded so that AutoSelectItem can later reselect the item nearest to where the selection
      // last was.
      lastItemPosition = currentItem.GetNaviPosition();
      nextItem = null;
    }

    /// <summary>
    /// With nothing selected, only top-priority items are searched, measured from the origin.
    /// </summary>
    static INavigatable FindItemInDirection(Vector3 dir)
    {
      dir = dir.normalized;
      Vector3 navDir = dir;

      Vector2 currentItemPosition = currentItem != null ? currentItem.GetNaviPosition() : new Vector2();
      float maxScore = float.NegativeInfinity;
      INavigatable result = null;

      List<INavigatable> itemsToIterate = currentItem != null ? items : GetHighestPriorityItems();

      for (int i = 0; i < itemsToIterate.Count; i++)
      {
        INavigatable item = itemsToIterate[i];
        // The null check applies only when an item is selected.
        if (currentItem != null &&
            ((item == currentItem) ||
             (item == null) ||
             ((currentItem.GetNaviPriority() - item.GetNaviPriority()) > forceSelectionPriorityThreshold)))
        {
          continue;
        }

        if (!item.IsNaviSelectable())
        {
          continue;
        }

        // itemDir is left unnormalized, so the dot product equals distance times the cosine of the
        // angle. The score below is then cosine / distance * (1 + priority / 100).
        Vector3 itemDir = item.GetNaviPosition() - currentItemPosition;

        // behind
        float cos = Vector3.Dot(navDir, itemDir);
        // Items at exactly 90 degrees pass, because only a negative dot is skipped.
        if (cos < 0)
        {
          continue;
        }

        float sqDist = itemDir.sqrMagnitude;
        // Epsilon only prevents division by zero; an item at the current position already has a
        // dot of 0, so it scores 0.
        if (Mathf.Approximately(sqDist, 0f))
        {
          sqDist = Mathf.Epsilon;
        }

        // closer, closer to dir, higher priority
        float score = (cos / sqDist) * (1f + (item.GetNaviPriority() / 100f));
        // Example with input to the right from the origin: an item at (2,0) scores 2 / 4 = 0.5,
        // and one at (1,1) scores 1 / 2 = 0.5, so the first in order keeps the tie. An item at
        // (1,0) with priority 50 scores 1 * 1.5 = 1.5 and wins.
        if (score > maxScore)
        {
          maxScore = score;
          result = item;
        }
      }

      return result;
    }

    static void NavigateInDirection(Vector3 inputDir)
    {
      // Zero input neither navigates nor restarts suppression.
      if (inputDir == Vector3.zero)
      {
        return;
      }

      // Suppression is armed even when no item lies in that direction.
      inputSuppressed = true;
      inputSeparationTime = inputSeparationDelay;

      INavigatable hitItem = FindItemInDirection(inputDir);
      if (hitItem != null)
      {
        SelectItem(hitItem);
      }
    }

    void Start()
    {
      // Keeps the first Update delta from covering all the time since startup.
      lastFrameTime = Time.realtimeSinceStartup;
      RefreshControllersConnected();
    }

    void Update()
    {
      if (!Enabled)
      {
        return;
      }

      if (PrefsManager.prefsContainer == null)
      {
        return;
      }

      if (PrefsManager.prefsContainer.steering != 2)
      {
        return;
      }

      // Unscaled real time is used. lastFrameTime does not advance while disabled, so the first
      // enabled frame gets the whole gap, which can expire the controller timer and suppression at
      // once.
      float frameTime = Time.realtimeSinceStartup - lastFrameTime;
      lastFrameTime = Time.realtimeSinceStartup;

      HandleConnectionStates(frameTime);
      HandleAutoSelection(frameTime);
      HandleInputSeparation(frameTime);

      inputDirection = GetInputDirection();
      NavigateInDirection(inputDirection);

      // With a controller connected, only controller presses count as Accept.
      InputDeviceCode deviceType = anyControllersConnected ? InputDeviceCode.Controller : InputDeviceCode.Any;

      if (GameInput.IsKeyDown(GameKey.Accept, deviceType))
      {
        AcceptCurrentItem();
      }

      if (logKeys)
      {
        DetectPressedKeyOrButton();
      }
    }

    void HandleConnectionStates(float frameTime)
    {
      // check if controllers are connected in intervals
      controllerCheckTime -= frameTime;
      if (controllerCheckTime <= 0)
      {
        controllerCheckTime = 1f;
        RefreshControllersConnected();
      }
    }

    void RefreshControllersConnected()
    {
      // Saved before overwriting so HandleAutoSelection can tell that controllers were present at
      // the previous check.
      anyControllersWereConnected = anyControllersConnected;
      anyControllersConnected = GameInput.ConnectedControllerCount > 0;
    }

    void HandleAutoSelection(float frameTime)
    {
      if (anyControllersConnected)
      {
        if (currentItem == null && items.Count > 0)
        {
          AutoSelectItem();
        }
      }
      else
      {
        // Deselection repeats each frame until the next refresh clears
        // anyControllersWereConnected.
        if (anyControllersWereConnected)
        {
          DeselectCurrentItem();
        }
      }
    }

    /// <summary>
    /// Considers only top-priority items; if none of them is selectable, lower priorities are not
    /// tried. lastItemPosition starts at the origin.
    /// </summary>
    void AutoSelectItem()
    {
      List<INavigatable> highestPriorityItems = GetHighestPriorityItems();

      float minDistance = float.MaxValue;
      INavigatable bestMatch = null;

      for (int i = 0; i < highestPriorityItems.Count; i++)
      {
        INavigatable item = highestPriorityItems[i];
        if (!item.IsNaviSelectable())
        {
          continue;
        }

        float dist = Vector2.Distance(item.GetNaviPosition(), lastItemPosition);
        if (dist < minDistance)
        {
          {
            minDistance = dist;
            bestMatch = item;
          }
        }
      }

      // Null when no top-priority item is selectable; nothing is selected then.
      if (bestMatch != null)
      {
        SelectItem(bestMatch);
      }
    }

    void HandleInputSeparation(float frameTime)
    {
      if (inputSuppressed)
      {
        // The countdown runs only while time is positive; GetInputDirection can also lift
        // suppression earlier.
        if (inputSeparationTime > 0)
        {
          inputSeparationTime -= frameTime;
          if (inputSeparationTime <= 0)
          {
            inputSuppressed = false;
          }
        }
      }
    }

    /// <summary>
    /// Update counts suppression down before calling this, so a held stick navigates once and then
    /// again every 0.5 s. Letting go inside the 0.1 dead zone clears suppression at once.
    /// </summary>
    Vector3 GetInputDirection()
    {
      Vector2 analog = new Vector2(
        GameInput.GetAxis(GameAxis.Horizontal, true),
        GameInput.GetAxis(GameAxis.Vertical, true)
      );

      // input has to be released in threshold-order to get a new input
      // otherwise navigation becomes terrible
      if ((Mathf.Abs(analog.x) < .1f) && (Mathf.Abs(analog.y) < .1f))
      {
        analog = Vector2.zero;
        inputSuppressed = false;
      }
      else
      {
        if (inputSuppressed)
        {
          return Vector2.zero;
        }
      }

      return analog;
    }

    public static void SetVisualizerActive(bool active)
    {
      // Requires Create to have run, since visualizer is assigned there.
      visualizer.gameObject.SetActive(active);
    }


    //CHECKPOINTS: KeyCode Print
    public void DetectPressedKeyOrButton()
    {
      newKeys.Clear();
      // Checks every KeyCode each frame; Contains keeps each code only once.
      foreach (KeyCode kcode in System.Enum.GetValues(typeof(KeyCode)))
      {
        if (Input.GetKey(kcode) && !newKeys.Contains(kcode))
        {
          newKeys.Add(kcode);
        }
      }
      // keys is replaced only when the count differs or a new code appears.
      if ((newKeys.Count != keys.Count || newKeys.Except(keys).Any()))
      {
        keys = new List<KeyCode>(newKeys);
      }
    }

    static void RefreshDebugList()
    {
      // Skipped before Create has spawned the visualizer.
      if (visualizer)
      {
        visualizer.itemNames = items.Select(ifi => ifi.ToString()).ToArray();
      }
    }

    static string GetTag()
    {
      return "[FlowManager] ";
    }
  }
}
