/*
 * Connects the standard rater base to the live SessionInfo counters through lambdas, so each check
 * reads the current values rather than copies taken at Init. The window opens by activating the
 * Rater singleton's raterWindow, and analytics reports go to an empty handler.
 */
using MIVEFEN.Rater.Standard;
using UnityEngine;

namespace MIVEFEN.Rater.Example
{
	public class RaterController : StandardRaterBase<RaterController>
	{
        public override void Init()
		{
			Init(() => SessionInfo.Session, () => SessionInfo.GameCounter, () => SessionInfo.GameBalance, () => SessionInfo.WonInARow,
					() => CanShowRaterWindow(),
					() => ShowRaterWindow());
			SetAnalyticsAction((category, action) => ReportToAnalytics(category, action));
		}

		private bool CanShowRaterWindow()
		{
			// The GameObject converts to bool through Unity's check, which is false when the field
			// is unassigned or the object is destroyed.
			return Rater.instance != null && Rater.instance.raterWindow;
		}
		
		private void ShowRaterWindow()
		{
			Rater.instance.raterWindow.SetActive(true);
		}

		private void ReportToAnalytics(string category, string action)
		{
		}
	}
}
