/*
 * Animator and AnimationClip helpers. AnimatorHash members are turned once, on first use, into
 * Animator hashes of their names, so GetHash and CheckHash compare integers rather than strings.
 * Extension methods on AnimationClip find an event by its function name and read one of its
 * parameters; a null clip or a missing event gives a default value rather than an error.
 */
using System;
using System.Collections.Generic;

using UnityEngine;


namespace Sentai
{
    /// <summary>
    /// Animator・AnimationClip関連の補助機能
    /// </summary>
    public static class AnimatorUtility
    {

        /// <summary>
        /// Lazy cache; Init fills the list on the first GetHash call.
        /// </summary>
        private static bool isInit = false;
        private static List<int> animatorTagHashList = new List<int>();
        private static void Init()
        {
            if (!isInit)
            {
                // Enum.GetValues returns members sorted by value, and GetHash indexes the list by
                // (int)hashType, so the enum's values must run 0, 1, 2 and so on without gaps.
                foreach (AnimatorHash hashStr in System.Enum.GetValues(typeof(AnimatorHash)))
                {
                    animatorTagHashList.Add(UnityEngine.Animator.StringToHash(hashStr.ToString()));
                }
                isInit = true;
            }
        }

        /// <summary>AnimatorTagス列挙からハッシュ値を取得する</summary>
        public static int GetHash(this AnimatorHash hashType)
        {
            Init();

            // Example: the third member, with value 2, reads list slot 2, which holds
            // Animator.StringToHash of its name.
            return animatorTagHashList[(int)hashType];
        }


        /// <summary>Animatorタグ列挙から、ハッシュ値が同じであるかを取得する</summary>
        public static bool CheckHash(AnimatorHash hashType, int hash)
        {
            // Static form, so the comparison needs no extension-method syntax.
            return GetHash(hashType) == hash;
        }
        
        /// <summary>アニメーションイベントパラメータ取得補助（アニメーションイベント有無の確認） </summary>
        public static bool ContainsEvent(this UnityEngine.AnimationClip clip, string eventFunctionName)
        {
            // A null clip counts as having no event.
            if( clip == null )
            {
                return false;
            }
            foreach (var eve in clip.events)
            {
                if (eve.functionName == eventFunctionName)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>アニメーションイベントパラメータ取得補助（イベント取得）</summary>
        public static UnityEngine.AnimationEvent GetEvent(this UnityEngine.AnimationClip clip, string eventFunctionName)
        {
            if (clip == null)
            {
                return null;
            }
            // Returns the first event whose function name matches; later ones are never seen.
            foreach (var eve in clip.events)
            {
                if (eve.functionName == eventFunctionName)
                {
                    return eve;
                }
            }
            return null;
        }

        /// <summary>アニメーションイベントパラメータ取得補助（Int型取得）</summary>
        public static int GetEventIntParameter(this UnityEngine.AnimationClip clip, string eventFunctionName)
        {
            // GetEvent handles a null clip, so these getters return 0, 0, an empty string or null
            // both for a null clip and for a missing event; a caller cannot tell these from a real
            // zero or empty parameter.
            var eve = clip.GetEvent(eventFunctionName);
            if (eve == null)
            {
                return 0;
            }
            return eve.intParameter;
        }

        /// <summary>アニメーションイベントパラメータ取得補助（Float型イベント取得）</summary>
        public static float GetEventFloatParameter(this UnityEngine.AnimationClip clip, string eventFunctionName)
        {
            var eve = clip.GetEvent(eventFunctionName);
            if (eve == null)
            {
                return 0;
            }
            return eve.floatParameter;
        }

        /// <summary>アニメーションイベントパラメータ取得補助（文字型イベント取得）</summary>
        public static string GetEventStringParameter(this UnityEngine.AnimationClip clip, string eventFunctionName)
        {
            var eve = clip.GetEvent(eventFunctionName);
            if (eve == null)
            {
                return string.Empty;
            }
            return eve.stringParameter;
        }

        /// <summary>アニメーションイベントパラメータ取得補助（Unity.Object参照のイベント取得） </summary>
        public static T GetEventObjectParameter<T>(this UnityEngine.AnimationClip clip, string eventFunctionName) where T : UnityEngine.Object
        {
            var eve = clip.GetEvent(eventFunctionName);
            if (eve == null)
            {
                return null;
            }
            // The `as` cast returns null when the referenced object is not a T.
            return eve.objectReferenceParameter as T;
        }
    }
}
