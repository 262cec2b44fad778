using UnityEngine;
using MIVEFEN.ExtendedInput.Navigation;

/// <summary>
/// Button whose pad navigation is switched by its owner (e.g. the sliding InstantVideo panel),
/// so it can be reached only while it is shown.
/// </summary>
public class ButtonNew : Button
{
	// Hides Button's OnEnable: enabling registers nothing, the owner does once it shows.
	void OnEnable()
	{
	}

	public void SetActiveForNavigation(bool active)
	{
		if (active) {
			NavigationManager.RegisterItem(this);
		} else {
			NavigationManager.DeregisterItem(this);
		}
	}
}
