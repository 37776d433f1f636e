/*
 * Shows the screen's top bar with the current user's name and refreshes the shared user-info panel
 * each time Load is called.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Sentai
{
    /// <summary>
    /// 画面上部のユーザー情報(名前・エネルギー・ジェム・マナ)
    /// </summary>
    public class TopWindowUi : CustomMonoBehaviour
    {
        [SerializeField]
        private Text userNameText;
        [SerializeField]
        private UserInfoDispUi userInfo;

        /// <summary>
        /// 最新のユーザー情報を表示する
        /// </summary>
        public void Load()
        {
            // Load also makes the bar visible, so a single call both shows a hidden bar and
            // refreshes it.
            gameObject.SetActive(true);
            userNameText.text = PlayerManager.UserInfo.name;
            userInfo.UpdateUserInfo();
        }
    }
}
