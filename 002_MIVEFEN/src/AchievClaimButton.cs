/*
 * Selecting this button by navigation schedules OnFlowSelect on its control with zero delay.
 */
using UnityEngine;

public class AchievClaimButton : Button {

	override public void NaviSelect(){
		control.Invoke ("OnFlowSelect", 0);
	}
}
