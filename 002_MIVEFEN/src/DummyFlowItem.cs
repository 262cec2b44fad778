/*
 * Minimal navigation target: it registers with NavigationManager while enabled, is always
 * selectable, reports its transform position and inspector priority, and does nothing when
 * selected or accepted.
 */
using MIVEFEN.ExtendedInput.Navigation;
using UnityEngine;

public class DummyFlowItem : MonoBehaviour, INavigatable
{
	public int priority;

	private void OnEnable()
	{
		NavigationManager.RegisterItem(this);
	}

	private void OnDisable()
	{
		NavigationManager.DeregisterItem(this);
	}

	public void NaviSelect()
	{
	}

	public void NaviDeselect()
	{
	}

	public void NaviAccept()
	{
	}

	public bool IsNaviSelectable()
	{
		return true;
	}

	public Vector2 GetNaviPosition()
	{
		return base.transform.position;
	}

	public int GetNaviPriority()
	{
		return this.priority;
	}
}
