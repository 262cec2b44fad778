/*
 * Shows the current navigation selection with an indicator Transform and exposes debug readouts in
 * the inspector. NavigationManager spawns it from a Resources prefab and calls Set on every
 * selection change. Update keeps the indicator on the item as it moves and, when debugEnabled,
 * copies input and binding state into public fields.
 */
using MIVEFEN.ExtendedInput;
using UnityEngine;

namespace MIVEFEN.ExtendedInput.Navigation
{
  public class NavigationVisualizer : MonoBehaviour
  {
    public Transform indicator;
    INavigatable currentItem;

    [Header("Debug")]
    public bool debugEnabled;

    public TextMesh priorityDisplay;

    [TextArea]
    [Space(20)]
    public string currentItemString;

    /// <summary>
    /// Filled by NavigationManager whenever items register or deregister.
    /// </summary>
    public string[] itemNames;

    public string[] joystickNames;
    public float axisVertical;
    public float axisHorizontal;

    [TextArea(3, 15)]
    public string debugBindString;

    public bool suppressedByRebind;

    public static NavigationVisualizer Spawn(Transform parent)
    {
      // The prefab must be in Resources and carry this component, or the cast or GetComponent
      // yields null.
      GameObject go = Instantiate(Resources.Load("NavigationVisualizer")) as GameObject;
      go.transform.parent = parent;
      return go.GetComponent<NavigationVisualizer>();
    }

    void Start()
    {
      // A Set call made before Start runs is overwritten here with the empty state.
      Set(null);
    }

    public void SetPos(Vector2 pos)
    {
      if (indicator)
      {
        indicator.transform.position = pos;
      }
    }

    public void Set(INavigatable item)
    {
      currentItem = item;

      if (indicator)
      {
        // With no item, the indicator is placed at (0, -1000), far from the normal layout.
        Vector2 itemPos = item == null ? new Vector2(0, -1000) : item.GetNaviPosition();
        string itemName = item == null ? "null" : item.ToString();
        indicator.transform.position = itemPos;
        currentItemString = itemName;
      }

      if (priorityDisplay)
      {
        int priority = item == null ? 0 : item.GetNaviPriority();
        priorityDisplay.text = priority.ToString();
      }
    }

    void Update()
    {
      // Tracking and debug refresh run only when no GameController exists or the game is paused.
      if(GameController.instance != null && !GameController.instance.isPaused)
      {
        return;
      }

      if (currentItem != null)
      {
        SetPos(currentItem.GetNaviPosition());
      }

      if (debugEnabled)
      {
        joystickNames = Input.GetJoystickNames();
        axisVertical = GameInput.GetAxis(GameAxis.Vertical, true);
        axisHorizontal = GameInput.GetAxis(GameAxis.Horizontal, true);
        debugBindString = GameInput.GetDebugString();
        suppressedByRebind = NavigationManager.SuppressedByRebind;
      }
    }
  }
}
