/*
 * Dialog for one legendia entry in the deck. Initialize stores the entry and shows it in the icon;
 * the view and remove buttons call their callbacks only when they are assigned, and the remove
 * callback receives the stored entry.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Sentai
{
    public class LegendiaEditDialog : BaseDialogUi
    {
        [SerializeField]
        private LegendiaIcon legendiaIcon;

        private UserLgdDto selectLegendia;

        public Action OnClickViewEvent;
        public Action<UserLgdDto> OnClickRemoveEvent;


        public void Initialize(UserLgdDto lgd)
        {
            selectLegendia = lgd;
            legendiaIcon.Initialize(lgd, null);
        }

        public void OnClickView()
        {
            if (OnClickViewEvent != null)
                OnClickViewEvent();
        }

        public void OnClickRemove()
        {
            if (OnClickRemoveEvent != null)
                OnClickRemoveEvent(selectLegendia);
        }
    }
}
