using UnityEngine;

namespace MIVEFEN.ExtendedInput.Navigation
{
    /// <summary>
    /// An item NavigationManager can select with the pad or keyboard once registered.
    /// </summary>
    public interface INavigatable
    {
        void NaviSelect();

        void NaviDeselect();

        void NaviAccept();

        bool IsNaviSelectable();

        Vector2 GetNaviPosition();

        /// <summary>
        /// Higher priority wins auto-selection; see NavigationManager's threshold.
        /// </summary>
        int GetNaviPriority();
    }
}
