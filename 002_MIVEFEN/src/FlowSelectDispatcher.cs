/*
 * Navigation target that registers while enabled. On select or deselect it asks control to run
 * OnFlowSelect or OnFlowDeselect by name through MonoBehaviour.Invoke with zero delay. Accept does
 * nothing.
 */
using MIVEFEN.ExtendedInput.Navigation;
using UnityEngine;

public class FlowSelectDispatcher : MonoBehaviour, INavigatable
{
	public MonoBehaviour control;
	public int priority = 1;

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
		this.control.Invoke("OnFlowSelect", 0f);
	}

	public void NaviDeselect()
	{
		this.control.Invoke("OnFlowDeselect", 0f);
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
