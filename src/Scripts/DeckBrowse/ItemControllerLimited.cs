/*
 * Rebuilds a scrolling list of card icons. Existing icons go back to the CardIconManager pool, one
 * icon is created for each card under the scroll content, and the view then jumps to the top.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Sentai {
    /// <summary>
    /// カード一覧をスクロールビューに並べる. アイコンはCardIconManagerのプールを使い回す.
    /// </summary>
    public class ItemControllerLimited : CustomMonoBehaviour {
        [SerializeField]
        private ScrollRect scrollRect;
        [SerializeField]
        private CardIconManager cardIconManager;

        /// <summary>
        /// 一覧を作り直して先頭を表示する
        /// </summary>
        public void Inisialize(List<UserCardDto> cards) {
            cardIconManager.ReleaseAll();
            Transform content = scrollRect.content;
            for (int i = 0; i < cards.Count; i++) {
                cardIconManager.CreateIcon(cards[i], content);
            }
            // On a vertical ScrollRect, 1 is the top end.
            scrollRect.verticalNormalizedPosition = 1f;
        }
    }
}
