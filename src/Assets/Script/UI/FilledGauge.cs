/*
 * Moves an Image's fillAmount toward a target in [0, 1], either linearly over duration seconds
 * driven by Update or at once. Each setter first completes any running move, snapping to its
 * target and firing its callback, then stores the new target and raises OnUpdateGaugeEvent right
 * away, before the animation has played. The two-argument overloads also write current to
 * valueText and turn current and max into a rate.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Sentai
{
    /// <summary>
    /// Image.fillAmountで表すゲージ. UpdateGaugeは一定時間で目標値へ動かし、UpdateImmediateGaugeは即座に反映する.
    /// </summary>
    public class FilledGauge : CustomMonoBehaviour
    {
        [SerializeField]
        private Image gaugeImage;
        [SerializeField]
        private Text valueText;
        [SerializeField]
        private float duration = 0.3f;

        /// <summary>ゲージの目標値(0～1)が変わった時</summary>
        public Action<float> OnUpdateGaugeEvent;

        private float startValue;
        private float targetValue;
        private float time;
        private bool moving;
        private Action onFinished;

        public Image GaugeImage
        {
            get { return gaugeImage; }
        }

        public void UpdateGauge(float value, Action onFinished = null)
        {
            // Ends the previous move so its callback still runs once; the new move then starts
            // from wherever the fill actually is.
            FinishMove();
            startValue = gaugeImage.fillAmount;
            // Clamping also covers an over-full rate, e.g. 150 of 100 gives 1.5 from Rate and is
            // stored as 1.
            targetValue = Mathf.Clamp01(value);
            time = 0f;
            moving = true;
            this.onFinished = onFinished;
            NotifyUpdate();
        }

        public void UpdateGauge(float current, float max)
        {
            SetValueText(current);
            UpdateGauge(Rate(current, max));
        }

        public void UpdateImmediateGauge(float value)
        {
            FinishMove();
            targetValue = Mathf.Clamp01(value);
            gaugeImage.fillAmount = targetValue;
            NotifyUpdate();
        }

        public void UpdateImmediateGauge(float current, float max)
        {
            SetValueText(current);
            UpdateImmediateGauge(Rate(current, max));
        }

        void Update()
        {
            if (!moving)
            {
                return;
            }
            time += Time.deltaTime;
            // A duration of 0 or less finishes the move on the first frame.
            if (time >= duration)
            {
                FinishMove();
                return;
            }
            // Linear in scaled time: with duration 0.3 and a move from 0.2 to 0.8, the fill is 0.5
            // after 0.15 s.
            gaugeImage.fillAmount = Mathf.Lerp(startValue, targetValue, time / duration);
        }

        private void FinishMove()
        {
            if (!moving)
            {
                return;
            }
            moving = false;
            gaugeImage.fillAmount = targetValue;
            // Cleared before the call, so a callback that starts another UpdateGauge keeps the new
            // onFinished it sets.
            Action finished = onFinished;
            onFinished = null;
            if (finished != null)
            {
                finished();
            }
        }

        private void NotifyUpdate()
        {
            if (OnUpdateGaugeEvent != null)
            {
                OnUpdateGaugeEvent(targetValue);
            }
        }

        private void SetValueText(float current)
        {
            if (valueText != null)
            {
                valueText.text = current.ToString();
            }
        }

        private static float Rate(float current, float max)
        {
            // A max of 0 or below yields 0 instead of dividing by zero.
            return (max > 0f) ? current / max : 0f;
        }
    }
}
