/*
 * ScrollRect that can cut off a drag in progress: after StopDrag, the next drag event ends the
 * drag instead of scrolling, until a new drag begins and clears the flag.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class StoppableScroll : ScrollRect
{
    private bool dragStop;

    public void StopDrag()
    {
        dragStop = true;
    }

    public override void OnBeginDrag(PointerEventData eventData)
    {
        dragStop = false;
        base.OnBeginDrag(eventData);
    }

    public override void OnDrag(PointerEventData eventData)
    {
        if (dragStop)
        {
            // Marking the pointer as not dragging before OnEndDrag stops further scrolling from
            // this gesture.
            eventData.dragging = false;
            OnEndDrag(eventData);
        }
        else
        {
            base.OnDrag(eventData);
        }
    }

}
