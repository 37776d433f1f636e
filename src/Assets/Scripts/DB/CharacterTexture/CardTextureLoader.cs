/*
 * Loads card textures one at a time. EnqueueCardTexture queues a path with its callback. A single
 * coroutine, started on first use, loops forever: it waits for each ResourceManager.LoadAsset run
 * to finish before starting the next, and waits for the end of a frame whenever the queue is
 * empty.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Xml.Serialization;
using UnityEngine;

namespace Sentai
{
    public class CardTextureLoader : SingletonMonoBehaviour<CardTextureLoader>
    {
        private Queue<CardtextureQue> cardTextureQueue = new Queue<CardtextureQue>();
        private IEnumerator CardTextureQueueObserverCoroutine;
        
        public bool EnqueueCardTexture(string path, Action finishedLoad = null)
        {
            if (CardTextureQueueObserverCoroutine == null)
            {
                CardTextureQueueObserverCoroutine = CardTextureQueueObserver();
                StartCoroutine(CardTextureQueueObserverCoroutine);
            }

            // A path the asset bundles do not contain is refused with false and never queued, so
            // its callback will not run. The observer coroutine has already been started by this
            // point.
            if (!AssetBundles.AssetBundleManager.GetContainAssetName(path))
            {
                return false;
            }

            CardtextureQue que = new CardtextureQue();
            que.TexturePath = path;
            que.FinishedLoad = finishedLoad;

            cardTextureQueue.Enqueue(que);

            return true;
        }

        private IEnumerator CardTextureQueueObserver()
        {
            while (true)
            {
                while (cardTextureQueue.Count > 0)
                {
                    CardtextureQue que = cardTextureQueue.Dequeue();
                    yield return SingletonMonoBehaviour<CardTextureLoader>.Instance.StartCoroutine(ResourceManager.LoadAsset(que.TexturePath, que.FinishedLoad, false));
                }
                yield return new WaitForEndOfFrame();
            }
        }
    }
}
