/*
 * ScrollRect that tells the pressed shop item when a drag begins, and at drag end turns a short
 * drag that finishes over that same item into a press.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Sentai
{
    public class ShopScrollRect : ScrollRect
    {
        private ShopItemData pushItemData;
        
        public ShopItemData PushItemData
        {
            set { pushItemData = value; }
        }

        private Vector2 dragStartPos;

        public override void OnBeginDrag(PointerEventData eventData)
        {
            base.OnBeginDrag(eventData);
            if(pushItemData != null)
            {
                pushItemData.IsDrag = true;
                dragStartPos = eventData.position;
            }
        }

        public override void OnEndDrag(PointerEventData eventData)
        {
            base.OnEndDrag(eventData);
            if(pushItemData != null)
            {
                List<GameObject> list = eventData.hovered;
                int count = list.Count;
                for (int i = 0; i < count; i++)
                {
                    // Counts as a press only if the item is among the hovered objects and the
                    // pointer moved less than 30 units from where the drag began; pushItemData is
                    // cleared in every case.
                    if (list[i] == pushItemData.gameObject && 30 > Vector2.Distance(dragStartPos, eventData.position))
                    {
                        pushItemData.PressEvent();
                        break;
                    }
                }
                
            }
            pushItemData = null;
        }
    }
}
