/*
 * Holds a serialized scene root reference for the battle scene; its Start method does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Sentai
{
    public class Battle : CustomMonoBehaviour
    {
        [SerializeField] private SceneRoot sceneRoot;

        // Use this for initialization
        void Start()
        {

        }
    }
}
