/*
 * A ScrollRect whose scrollbars show only while the user drags: they are hidden on Awake and at
 * drag end and shown when a drag begins. A scrollbar that isn't assigned is skipped.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ToggleScrollRect : ScrollRect
{
    protected override void Awake()
    {
        ToggleScrollbar(false);
    }

    void ToggleScrollbar(bool active)
    {
        if (horizontalScrollbar != null)
        {
            horizontalScrollbar.gameObject.SetActive(active);
        }

        if (verticalScrollbar != null)
        {
            verticalScrollbar.gameObject.SetActive(active);
        }
    }

    public override void OnBeginDrag(PointerEventData eventData)
    {
        // Shown before the base handler runs, so the scrollbar is visible for the whole drag.
        ToggleScrollbar(true);

        base.OnBeginDrag(eventData);
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        ToggleScrollbar(false);

        base.OnEndDrag(eventData);
    }
}
