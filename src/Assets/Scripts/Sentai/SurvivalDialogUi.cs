/*
 * Fills a scrollable dialog with rows for one of two patterns. REWARD sets the reward title, shows
 * the Attention child and adds five RewardNode copies. DETAIL sets the level title, hides
 * Attention and adds ten addEffectNode copies. Initialize first destroys the existing rows and
 * scrolls back to the top, so calling it again replaces the rows rather than appending to them.
 */
using UnityEngine;
using UnityEngine.UI;
using uTools;

namespace Sentai
{
    /// <summary>
    /// [SurvivalDialogUi]
    /// サバイバル詳細ダイアログクラス
    /// </summary>
    public class SurvivalDialogUi : CustomMonoBehaviour
    {
        public enum SurvivalDialogPattern
        {
            REWARD,
            DETAIL,
        }

        [SerializeField]
        GameObject DialogWindow;

        [SerializeField]
        GameObject RewardNode;

        [SerializeField]
        GameObject addEffectNode;

        [SerializeField]
        GameObject scrollField;

        public void Initialize(SurvivalDialogPattern dialogPattern)
        {
            DeleteNodeProduct();
            switch (dialogPattern)
            {
                case SurvivalDialogPattern.REWARD:
                    DialogWindow.transform.FindChild("Title").GetComponent<Text>().text = "ワッペンランク達成報酬";
                    DialogWindow.transform.FindChild("Attention").gameObject.SetActive(true);
                    break;
                case SurvivalDialogPattern.DETAIL:
                    DialogWindow.transform.FindChild("Title").GetComponent<Text>().text = "サバイバルレベル";
                    DialogWindow.transform.FindChild("Attention").gameObject.SetActive(false);
                    break;
                default:
                    break;
            }

            //各ダイアログのスクロール座標を更新
            var scroll = DialogWindow.GetComponentInChildren<ScrollRect>(true);
            // In a vertical ScrollRect, 1.0 is the top, so each opening starts at the first row.
            scroll.verticalNormalizedPosition = 1.0f;


            GameObject node;
            if (dialogPattern == SurvivalDialogPattern.REWARD)
            {
                //報酬獲得パターン
                for (int i = 0; i < 5; i++)
                {
                    node = Instantiate(RewardNode);
                    // By default SetParent keeps the world transform, which can change the copy's
                    // scale under a scaled canvas, so localScale is set back to one afterwards.
                    node.transform.SetParent(scrollField.transform);
                    node.transform.localScale = Vector3.one;
                }
            }
            else
            {
                //サバイバルドーパミン獲得パターン
                for (int i = 0; i < 10; i++)
                {
                    node = Instantiate(addEffectNode);
                    node.transform.SetParent(scrollField.transform);
                    node.transform.localScale = Vector3.one;
                }
            }
        }

        public void DeleteNodeProduct()
        {
            foreach (Transform child in scrollField.transform)
            {
                // Destroy is deferred to the end of the frame, so the old rows are still children
                // while Initialize adds the new ones in the same frame.
                Destroy(child.gameObject);
            }
        }

        public void FastClose()
        {
            gameObject.SetActive(false);
        }
    }
}
