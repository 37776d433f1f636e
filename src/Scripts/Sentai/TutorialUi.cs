/*
 * Runs a tutorial overlay as a singleton that steps through a script of string lines. Init loads
 * the script, and SetNext reads lines in order. A keyword line, or one starting with a known
 * prefix and underscore-separated arguments, acts as a command that changes time scales, the
 * backdrop mask, pointer arrows, labels or card rules, and then moves straight on. Any other line
 * is shown as a message that Update reveals one character at a time. The script resumes on a click
 * once the text is fully shown, from OnClickOk, or after a wait coroutine. SetEnd runs the close
 * callback and hides the overlay, and the static helpers all act on the single Instance.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Sentai
{
    public class TutorialUi : SingletonMonoBehaviour<TutorialUi>, IPointerClickHandler
    {
        [SerializeField]
        private Image backAlpha;
        [SerializeField]
        private Image backAlphaTop;
        [SerializeField]
        private RectTransform raycastMask;
        [SerializeField]
        private GameObject naviAnimation;
        [SerializeField]
        private GameObject naviLongAnimation;
        [SerializeField]
        private GameObject naviLeftAnimation;
        [SerializeField]
        private GameObject naviParentCenter;
        [SerializeField]
        private GameObject naviParentBottom;
        [SerializeField]
        private Text messageText;
        [SerializeField]
        private Image faceImage;
        [SerializeField]
        private GameObject fukidashiGameObject;
        [SerializeField]
        private Image descriptionImage;
        [SerializeField]
        private Button buttonOk;
        [SerializeField]
        private GameObject messageObject;
        [SerializeField]
        private GameObject imageObject;
        [SerializeField]
        private GameObject descriptionGameObject;
        [SerializeField]
        private Text descriptionText;
        [SerializeField]
        private GameObject descriptionBigGameObject;
        [SerializeField]
        private Text descriptionBigText;
        [SerializeField, Range(0.001f, 0.3f)]
        private float intervalForCharacterDisplay = 0.05f;

        private string currentMessage = string.Empty;
        /// <summary>
        /// Holds the Time.time at which the current message began, not a duration. Together with
        /// timeUntilDisplay it sets the reveal window.
        /// </summary>
        private float timeElapsed = 1f;
        private float timeUntilDisplay;
        /// <summary>
        /// Starts at -1 so the first Update after a new message always writes the text, even when
        /// zero characters are due.
        /// </summary>
        private int lastUpdateCharacter = -1;
        /// <summary>
        /// Index of the next script line. SetNext reads it and then increments it.
        /// </summary>
        private int currentLine;
        private string[] messages = new string[0];
        private System.Action onCloseCallback;
        private InstantTextureMask textureMask;

        public bool IsCompleteDisplayText
        {
            // This is true once the reveal window has passed. A click that zeroes timeUntilDisplay
            // makes it true as soon as any time has gone by.
            get { return Time.time > timeElapsed + timeUntilDisplay; }
        }

        public static bool IsActive()
        {
            return SingletonMonoBehaviour<TutorialUi>.Instance.gameObject.activeSelf;
        }
        
        public static bool IsEnd
        {
            get
            {
                // Compares against the Instance's fields. With an empty script this is true at
                // once, so Init ends the tutorial immediately.
                return SingletonMonoBehaviour<TutorialUi>.Instance.currentLine >= SingletonMonoBehaviour<TutorialUi>.Instance.messages.Length;
            }
        }

        void AwakeSingleton()
        {
            // The overlay stays hidden until Init. The InstantTextureMask on backAlpha is cached
            // here for BackMask.
            gameObject.SetActive(false);
            textureMask = backAlpha.GetComponent<InstantTextureMask>();
        }

        public static void Init(string[] messages, System.Action closeCallback = null)
        {
            // The object is activated and the callback stored before SetNext runs. An empty script
            // then still fires the callback through SetEnd, and a wait_ line can start its
            // coroutine, which Unity refuses on an inactive object.
            SingletonMonoBehaviour<TutorialUi>.Instance.currentLine = 0;
            SingletonMonoBehaviour<TutorialUi>.Instance.messages = messages;
            SingletonMonoBehaviour<TutorialUi>.Instance.gameObject.SetActive(true);
            SingletonMonoBehaviour<TutorialUi>.Instance.onCloseCallback = closeCallback;
            SingletonMonoBehaviour<TutorialUi>.Instance.SetNext();
        }
        
        void Update()
        {
            if (messageObject.activeSelf)
            {
                // Maps elapsed time to a character count. For example, a 20-character message at
                // 0.05 s per character gives timeUntilDisplay 1.0, so 0.5 s after the start it
                // shows (0.5 / 1.0) * 20 = 10 characters.
                int length = (int)(Mathf.Clamp01((Time.time - timeElapsed) / timeUntilDisplay) * currentMessage.Length);
                // The text is rewritten only when the count changes, which avoids setting the same
                // substring every frame.
                if (length != lastUpdateCharacter &&
                    0 <= length && length <= currentMessage.Length)
                {
                    messageText.text = currentMessage.Substring(0, length);
                    lastUpdateCharacter = length;
                }
            }
            
            // backAlphaTop copies backAlpha's color every frame, so a change to the backdrop also
            // shows on the top layer.
            backAlphaTop.color = backAlpha.color;
        }
        
        public static void EnableBackAlpha(bool enable)
        {
            SingletonMonoBehaviour<TutorialUi>.Instance.backAlpha.gameObject.SetActive(enable);
        }
        
        public static void EnableRaycastMask(bool enable, Rect rect = default(Rect), bool topOrBottom = true, int naviType = 0)
        {
            // naviType picks the arrow: 0 for the short one, 1 for the long one, 2 for the left
            // one. When disabling, all three arrows are hidden whatever naviType is.
            if (naviType == 0 || !enable)
            {
                // The arrow sits at rect.x and half the height above rect.y. For example, the rect
                // (100, 50, 200, 80) puts it at (100, 90).
                EnableNavi(enable, new Vector2(rect.x, rect.y + rect.height / 2), topOrBottom);
            }
            
            if (naviType == 1 || !enable)
            {
                EnableNaviLong(enable, new Vector2(rect.x, rect.y + rect.height / 2), topOrBottom);
            }
            
            if (naviType == 2 || !enable)
            {
                // The left arrow uses the rect's left edge at rect.y. For example, (100, 50, 200,
                // 80) puts it at (0, 50).
                EnableNaviLeft(enable, new Vector2(rect.x - rect.width / 2, rect.y), topOrBottom);
            }

            SingletonMonoBehaviour<TutorialUi>.Instance.raycastMask.sizeDelta = new Vector2(rect.width, rect.height);
            SingletonMonoBehaviour<TutorialUi>.Instance.raycastMask.localPosition = new Vector3(rect.x, rect.y);
            SingletonMonoBehaviour<TutorialUi>.Instance.raycastMask.gameObject.SetActive(enable);
            // As the last sibling, the mask draws above the other children and is hit first by UI
            // raycasts.
            SingletonMonoBehaviour<TutorialUi>.Instance.raycastMask.SetAsLastSibling();
        }

        public static void EnableNavi(bool enable, Vector2 v = default(Vector2), bool topOrBottom = true)
        {
            // topOrBottom true parents the arrow under the center container, and false under the
            // bottom container.
            GameObject parent = topOrBottom ? SingletonMonoBehaviour<TutorialUi>.Instance.naviParentCenter : SingletonMonoBehaviour<TutorialUi>.Instance.naviParentBottom; 
            
            uTools.uTweenAnchoredPosition tween = SingletonMonoBehaviour<TutorialUi>.Instance.naviAnimation.GetComponent<uTools.uTweenAnchoredPosition>();
            // The arrow drops into place from 40 units above its target. The tween is set up even
            // when the arrow is being hidden.
            tween.from = new Vector2(v.x, 40f + v.y);
            tween.to = v;
            tween.enabled = true;
            
            SingletonMonoBehaviour<TutorialUi>.Instance.naviAnimation.transform.SetParent(parent.transform);
            SingletonMonoBehaviour<TutorialUi>.Instance.naviAnimation.SetActive(enable);
            parent.transform.SetAsLastSibling();
        }
        
        public static void EnableNaviLong(bool enable, Vector2 v = default(Vector2), bool topOrBottom = true)
        {
            GameObject parent = topOrBottom ? SingletonMonoBehaviour<TutorialUi>.Instance.naviParentCenter : SingletonMonoBehaviour<TutorialUi>.Instance.naviParentBottom; 
            
            uTools.uTweenAnchoredPosition tween = SingletonMonoBehaviour<TutorialUi>.Instance.naviLongAnimation.GetComponent<uTools.uTweenAnchoredPosition>();
            tween.from = new Vector2(v.x, 40f + v.y);
            tween.to = v;
            tween.enabled = true;
            
            SingletonMonoBehaviour<TutorialUi>.Instance.naviLongAnimation.transform.SetParent(parent.transform);
            SingletonMonoBehaviour<TutorialUi>.Instance.naviLongAnimation.SetActive(enable);
            parent.transform.SetAsLastSibling();
        }
        
        public static void EnableNaviLeft(bool enable, Vector2 v = default(Vector2), bool topOrBottom = true)
        {
            GameObject parent = topOrBottom ? SingletonMonoBehaviour<TutorialUi>.Instance.naviParentCenter : SingletonMonoBehaviour<TutorialUi>.Instance.naviParentBottom; 
            
            uTools.uTweenAnchoredPosition tween = SingletonMonoBehaviour<TutorialUi>.Instance.naviLeftAnimation.GetComponent<uTools.uTweenAnchoredPosition>();
            // Unlike the other two arrows, this one slides in from 40 units to the left.
            tween.from = new Vector2(v.x - 40f, v.y);
            tween.to = v;
            tween.enabled = true;
            
            SingletonMonoBehaviour<TutorialUi>.Instance.naviLeftAnimation.transform.SetParent(parent.transform);
            SingletonMonoBehaviour<TutorialUi>.Instance.naviLeftAnimation.SetActive(enable);
            parent.transform.SetAsLastSibling();
        }

        public static void DescriptionText(bool display, string text = "", float x = 0f, float y = 0f)
        {
            SingletonMonoBehaviour<TutorialUi>.Instance.descriptionGameObject.SetActive(display);
            SingletonMonoBehaviour<TutorialUi>.Instance.descriptionGameObject.transform.localPosition = new Vector3(x, y);
            SingletonMonoBehaviour<TutorialUi>.Instance.descriptionText.text = text;
        }
        
        public static void DescriptionBigText(bool display, string text = "", float x = 0f, float y = 0f)
        {
            uTools.uTweenAlpha tween = SingletonMonoBehaviour<TutorialUi>.Instance.descriptionBigGameObject.GetComponent<uTools.uTweenAlpha>();
            // The alpha tween runs only while the large label is shown.
            tween.enabled = display;

            SingletonMonoBehaviour<TutorialUi>.Instance.descriptionBigGameObject.SetActive(display);
            SingletonMonoBehaviour<TutorialUi>.Instance.descriptionBigGameObject.transform.localPosition = new Vector3(x, y);
            SingletonMonoBehaviour<TutorialUi>.Instance.descriptionBigText.text = text;
        }
        
        public static void SetEnd(bool isCallback = true, bool isForce = false)
        {
            // The callback runs before any reset or hiding, so it still sees the overlay's current
            // state.
            if (SingletonMonoBehaviour<TutorialUi>.Instance.onCloseCallback != null && isCallback)
            	SingletonMonoBehaviour<TutorialUi>.Instance.onCloseCallback();
            
            // Only a forced end resets the face direction, mask, labels, touch mask and long
            // arrow. Otherwise they keep their state until the next script changes them.
            if (isForce)
            {
                SingletonMonoBehaviour<TutorialUi>.Instance.FaceImageDir("left");
                SingletonMonoBehaviour<TutorialUi>.Instance.BackMask(string.Empty);
                DescriptionText(false);
                DescriptionBigText(false);
                EnableRaycastMask(false);
                EnableNaviLong(false);
            }

            SingletonMonoBehaviour<TutorialUi>.Instance.gameObject.SetActive(false);
        }
        
        void SetNext()
        {
            // A command branch ends by calling SetNext again, so a run of commands executes within
            // one call. The chain stops at a plain message, a wait_ or waitback_ line, an img_
            // line, or the end of the script.
            if (IsEnd)
            {
                SetEnd(isCallback: true);
                return;
            }

            // The post-increment moves currentLine forward before the line is handled, so IsEnd is
            // already up to date inside the branches.
            currentMessage = messages[currentLine++];

            if (currentMessage == "startgame" || currentMessage == "startbattle" || currentMessage == "stopgame" || currentMessage == "stopbattle")
            {
                switch (currentMessage)
                {
                    case "startgame":
                        BattleTimeControl.gameTimeScale = 1f;
                        break;

                    case "startbattle":
                        BattleTimeControl.battleTimeScale = 1f;
                        break;

                    case "stopgame":
                        BattleTimeControl.gameTimeScale = 0f;
                        break;

                    case "stopbattle":
                        BattleTimeControl.battleTimeScale = 0f;
                        break;
                }
                SetNext();
            }
            else if (currentMessage == "chain")
            {
                BattleChainAttackEvent.tutorialChainNum++;
                SetNext();
            }
            else if (currentMessage.StartsWith("dealcard_"))
            {
                // Everything after the prefix is passed on unchanged, so "dealcard_3" passes "3".
                var str = currentMessage.Substring("dealcard_".Length);
                HandsUi.SetCanDealCard(str);
                SetNext();
            }
            else if (currentMessage == "cleardealcard")
            {
                HandsUi.ClearCanDealCard();
                SetNext();
            }
            else if (currentMessage.StartsWith("dir_"))
            {
                // Only the part after the first underscore is used. "dir_right" gives "right",
                // which FaceImageDir understands along with "left".
                var str = currentMessage.Split('_')[1];
                FaceImageDir(str);
                SetNext();
            }
            else if (currentMessage.StartsWith("backalpha_"))
            {
                var splitArray = currentMessage.Split('_');
                // Parsing with the invariant culture means "backalpha_0.5" gives 0.5 whatever the
                // device locale is.
                BackMaskAlpha(float.Parse(splitArray[1], System.Globalization.CultureInfo.InvariantCulture));
                SetNext();
            }
            else if (currentMessage.StartsWith("changenavi"))
            {
                BattleManager.UIControl.sentaiChangeUi.SetActiveFullGauge(true, true);
                SetNext();
            }
            else if (currentMessage.StartsWith("masknone"))
            {
                BackMask(string.Empty);
                SetNext();
            }
            else if (currentMessage.StartsWith("mask_"))
            {
                // The whole line, including "mask_", goes to BackMask. BackMask first tries it as
                // an asset name and otherwise parses its underscore-separated fields.
                BackMask(currentMessage);
                SetNext();
            }
            else if (currentMessage.StartsWith("wait_") || currentMessage.StartsWith("waitback_"))
            {
                // "wait_1.5" or "waitback_1.5" pauses for 1.5 seconds. Nothing calls SetNext here,
                // because WaitTime resumes the script after the delay.
                var str = currentMessage.Split('_')[1];
                float wait = float.Parse(str, System.Globalization.CultureInfo.InvariantCulture);
                StartCoroutine(WaitTime(wait));

                if (currentMessage.StartsWith("wait_"))
                {
                    // Only wait_ hides the dark backdrop. waitback_ leaves it in place while both
                    // panels are hidden.
                    EnableBackAlpha(false);
                }
                
                messageObject.SetActive(false);
                imageObject.SetActive(false);
            }
            else if (currentMessage.StartsWith("img_"))
            {
                var str = currentMessage.Substring("img_".Length);
                // The id must be an integer, as in "img_4". The script does not move on here, and
                // OnPointerClick ignores clicks while the image is up, so OnClickOk has to advance
                // it.
                int id = int.Parse(str);

                string assetPath = TutorialManager.GetTextureAssetPath(id);

                descriptionImage.sprite = TutorialManager.GetSprite(assetPath);
                messageObject.SetActive(false);
                imageObject.SetActive(true);
                EnableBackAlpha(true);
            }
            else if (currentMessage.StartsWith("description_"))
            {
                var splitArray = currentMessage.Split('_');
                // Format is description_<text>_<x>_<y>. The text can't contain an underscore
                // because the line is split on underscores, and x and y must be integers.
                DescriptionText(true, splitArray[1], int.Parse(splitArray[2]), int.Parse(splitArray[3]));
                SetNext();
            }
            else if (currentMessage.StartsWith("descriptionnone"))
            {
                DescriptionText(false);
                SetNext();
            }
            else if (currentMessage.StartsWith("descriptionbig_"))
            {
                var splitArray = currentMessage.Split('_');
                DescriptionBigText(true, splitArray[1], int.Parse(splitArray[2]), int.Parse(splitArray[3]));
                SetNext();
            }
            else if (currentMessage.StartsWith("descriptionbignone"))
            {
                DescriptionBigText(false);
                SetNext();
            }
            else if (currentMessage.StartsWith("vcombo_"))
            {
                var splitArray = currentMessage.Split('_');
                // "vcombo_<n>" adds n combo points and then refreshes the card navigation in the
                // hand UI.
                BattleComboManager.AddComboPoint(int.Parse(splitArray[1]));
                HandsUi.UpdateCardForceNavigation(true);
                SetNext();
            }
            else if (currentMessage.StartsWith("change_"))
            {
                var splitArray = currentMessage.Split('_');
                BattleManager.UIControl.sentaiChangeUi.SetCount(int.Parse(splitArray[1]));
                SetNext();
            }
            else if (currentMessage.StartsWith("limittouchnone"))
            {
                EnableRaycastMask(false);
                SetNext();
            }
            else if (currentMessage.StartsWith("limittouch_"))
            {
                var splitArray = currentMessage.Split('_');
                // Format is limittouch_<x>_<y>_<w>_<h>, which builds the touch rect and places a
                // short arrow under the center container. The bottom, long and left variants below
                // change only the container and the arrow type.
                EnableRaycastMask(
                    true,
                    new Rect(float.Parse(splitArray[1]), float.Parse(splitArray[2]), float.Parse(splitArray[3]), float.Parse(splitArray[4])),
                    true
                );
                SetNext();
            }
            else if (currentMessage.StartsWith("limitbottomtouch_"))
            {
                var splitArray = currentMessage.Split('_');
                EnableRaycastMask(
                    true,
                    new Rect(float.Parse(splitArray[1]), float.Parse(splitArray[2]), float.Parse(splitArray[3]), float.Parse(splitArray[4])),
                    false
                );
                SetNext();
            }
            else if (currentMessage.StartsWith("limittouchlong_"))
            {
                var splitArray = currentMessage.Split('_');
                EnableRaycastMask(
                    true,
                    new Rect(float.Parse(splitArray[1]), float.Parse(splitArray[2]), float.Parse(splitArray[3]), float.Parse(splitArray[4])),
                    true,
                    1
                );
                SetNext();
            }
            else if (currentMessage.StartsWith("limitbottomtouchlong_"))
            {
                var splitArray = currentMessage.Split('_');
                EnableRaycastMask(
                    true,
                    new Rect(float.Parse(splitArray[1]), float.Parse(splitArray[2]), float.Parse(splitArray[3]), float.Parse(splitArray[4])),
                    false,
                    1
                );
                SetNext();
            }
            else if (currentMessage.StartsWith("limittouchleft_"))
            {
                var splitArray = currentMessage.Split('_');
                EnableRaycastMask(
                    true,
                    new Rect(float.Parse(splitArray[1]), float.Parse(splitArray[2]), float.Parse(splitArray[3]), float.Parse(splitArray[4])),
                    true,
                    2
                );
                SetNext();
            }
            else if (currentMessage.StartsWith("limitbottomtouchleft_"))
            {
                var splitArray = currentMessage.Split('_');
                EnableRaycastMask(
                    true,
                    new Rect(float.Parse(splitArray[1]), float.Parse(splitArray[2]), float.Parse(splitArray[3]), float.Parse(splitArray[4])),
                    false,
                    2
                );
                SetNext();
            }
            else if (currentMessage.StartsWith("navinone"))
            {
                EnableNavi(false);
                SetNext();
            }
            else if (currentMessage.StartsWith("navilongnone"))
            {
                EnableNaviLong(false);
                SetNext();
            }
            else if (currentMessage.StartsWith("navi_"))
            {
                var splitArray = currentMessage.Split('_');
                // Format is navi_<x>_<y> with integer coordinates. The navibottom_, navilong_ and
                // navilongbottom_ forms change only the arrow and the container.
                EnableNavi(true, new Vector2(int.Parse(splitArray[1]), int.Parse(splitArray[2])));
                SetNext();
            }
            else if (currentMessage.StartsWith("navibottom_"))
            {
                var splitArray = currentMessage.Split('_');
                EnableNavi(true, new Vector2(int.Parse(splitArray[1]), int.Parse(splitArray[2])), false);
                SetNext();
            }
            else if (currentMessage.StartsWith("navilong_"))
            {
                var splitArray = currentMessage.Split('_');
                EnableNaviLong(true, new Vector2(int.Parse(splitArray[1]), int.Parse(splitArray[2])));
                SetNext();
            }
            else if (currentMessage.StartsWith("navilongbottom_"))
            {
                var splitArray = currentMessage.Split('_');
                EnableNaviLong(true, new Vector2(int.Parse(splitArray[1]), int.Parse(splitArray[2])), false);
                SetNext();
            }
            else
            {
                // For a plain message, the reveal takes length × interval seconds from now. The
                // text is cleared and the message panel and backdrop are shown, and the script
                // then waits for a click.
                timeUntilDisplay = currentMessage.Length * intervalForCharacterDisplay;
                timeElapsed = Time.time;
                messageText.text = string.Empty;
                lastUpdateCharacter = -1;
                messageObject.SetActive(true);
                imageObject.SetActive(false);
                EnableBackAlpha(true);
            }
        }

        System.Collections.IEnumerator WaitTime(float wait)
        {
            // The script waits here on the coroutine, then resumes reading at the next line.
            yield return new WaitForSeconds(wait);
            SetNext();
        }

        public void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData)
        {
            // Clicks do nothing while an image is shown or while both panels are hidden during a
            // wait.
            if (imageObject.activeSelf)
            {
                return;
            }
            else if (messageObject.activeSelf)
            {
                AtomSoundManager.PlaySe(SeCue.button_speak);
                if (IsCompleteDisplayText)
                {
                    SetNext();
                }
                else
                {
                    // A click during the reveal zeroes the duration, so Update shows the full
                    // text. Only the next click advances the script.
                    timeUntilDisplay = 0f;
                }
            }
        }
        
        public void OnClickOk()
        {
            AtomSoundManager.PlaySe(SeCue.button_touch);
            SetNext();
        }

        public void BackMask(string message)
        {
            // Null or empty clears the backdrop to fully transparent and switches the texture mask
            // off.
            if (string.IsNullOrEmpty(message))
            {
                backAlpha.color = new Color(0,0,0,0);
                textureMask.Masking = false;
                textureMask.enabled = false;
            }
            else
            {
                // First tries the whole message as a texture name in the tutorial mask bundle.
                // When found, it becomes the backdrop sprite at 0.78 black alpha.
                string assetName = AssetBundleUtility.GetAssetBundlePath(AssetBundleType.tutorialmask, message);
                Texture2D texture2D = ResourceManager.GetAsset<Texture2D>(assetName);

                if (texture2D != null)
                {
                    backAlpha.color = new Color(0,0,0,0.78f);
                    textureMask.Masking = false;
                    textureMask.enabled = false;
                    backAlpha.GetComponent<Image>().sprite = Sprite.Create(texture2D, new Rect(0f, 0f, texture2D.width, texture2D.height), new Vector2(0.5f, 0.5f));
                }
                else
                {
                    textureMask.enabled = true;
                    // Otherwise the message is parsed as mask_<image>_<x>_<y>_<w>_<h>. For
                    // example, "mask_hole_100_200_50_60" loads "hole" from Resources and uses the
                    // mask rect (100, 200, 50, 60), with ReverseMaskArea set.
                    var splitArray = message.Split('_');
                    var imageName = splitArray[1];
                    var x = int.Parse(splitArray[2]);
                    var y = int.Parse(splitArray[3]);
                    var width = int.Parse(splitArray[4]);
                    var height = int.Parse(splitArray[5]);

                    backAlpha.color = new Color(0,0,0,0.78f);
                    texture2D = Resources.Load(imageName) as Texture2D;
                    textureMask.MaskImage = texture2D;
                    textureMask.Masking = true;
                    textureMask.UseUnityGUI = true;
                    textureMask.ReverseMaskArea = true;
                    textureMask.MaskRect = new Rect(x, y, width, height);
                }
            }
        }

        public void BackMaskAlpha(float alpha)
        {
            // The sprite is cleared so that only a flat black color with the given alpha remains.
            backAlpha.GetComponent<Image>().sprite = null;
            backAlpha.color = new Color(0,0,0,alpha);
        }
        
        public void FaceImageDir(string dir)
        {
            Vector3 imagePosition = faceImage.gameObject.transform.localPosition;
            Vector3 fukidashiScale = fukidashiGameObject.transform.localScale;

            // "right" moves the face to x = 440 and mirrors the speech bubble, while "left" moves
            // it to -440 with normal scale. Any other value keeps both as they are, and y and z
            // are always kept.
            if (dir == "right")
            {
                imagePosition.x = 440f;
                fukidashiScale.x = -1f;
            }
            else if (dir == "left")
            {
                imagePosition.x = -440f;
                fukidashiScale.x = 1;
            }
            
            faceImage.gameObject.transform.localPosition = imagePosition;
            fukidashiGameObject.transform.localScale = fukidashiScale;
        }
    }
}
