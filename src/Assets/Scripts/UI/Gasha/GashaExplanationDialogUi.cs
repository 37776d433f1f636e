/*
 * An explanation panel that opens and closes by playing its uTweenScale forward or in reverse. Its
 * Initialize does nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using uTools;

namespace Sentai {
public class GashaExplanationDialogUi : CustomMonoBehaviour {
    [SerializeField]
    private Text confirmText;

    public void Initialize() {
    }


    public void SetActiveDialogObject(bool active) {
        var trans = GetComponent<uTools.uTweenScale>();

        if (active) {
            // When the tween finishes, every listener is removed, not only this one.
            trans.onFinished.AddListener(() => {
                trans.onFinished.RemoveAllListeners();
            });

            trans.enabled = true;
            trans.Play(uTools.PlayDirection.Forward);

        } else {
            trans.onFinished.AddListener(() => {
                trans.onFinished.RemoveAllListeners();
            });

            trans.Play(uTools.PlayDirection.Reverse);
        }
    }

    /// <summary>
    /// The zero duration is set only around the Play call, and the saved duration is restored right
    /// after it.
    /// </summary>
    public void FastClose() {
        var tween = GetComponent<uTools.uTweenScale>();
        var duration = tween.duration;
        tween.duration = 0;
        tween.onFinished.AddListener(() => {
            tween.onFinished.RemoveAllListeners();
        });

        tween.Play(PlayDirection.Reverse);
        tween.duration = duration;
    }
}
}//namespace Sentai
