/*
 * Holds scene references for a background model and applies its lighting, its shaders and its
 * placement. The serialized fields are set on the prefab and exposed through read-only getters.
 * SetupLight and OffLight switch the global flat ambient and the listed light objects on or off.
 * InitPrefab swaps the shader on each Standard material under this object, then deletes a child
 * named "materials". The two positioning methods move, rotate and scale this object by the inverse
 * of a chosen marker transform, falling back to the identity transform when no marker is set.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Sentai
{
	/// <summary>
    /// 背景モデル操作用クラス
    /// </summary>
	public class BackgroundModelAccessor : CustomMonoBehaviour
	{
        /// <summary>
        /// アニメーター
        /// </summary>
        [SerializeField]
        protected Animator _anim;
        /// <summary>
        /// アニメーター
        /// </summary>
        public Animator anim
        {
            get { return _anim; }
        }

        /// <summary>
        /// ロボINDエフェクト用ライト
        /// </summary>
        [SerializeField]
        protected List<Light> _lights = new List<Light>();
        /// <summary>
        /// ロボINDエフェクト用ライト
        /// </summary>
        public List<Light> lights
        {
            get { return _lights; }
        }

        /// <summary>
        /// ラウンド別の配置位置
        /// </summary>
        [SerializeField]
        protected List<Transform> _roundBattlePositions = new List<Transform>();
        /// <summary>
        /// ラウンド別の配置位置
        /// </summary>
        public List<Transform> roundBattlePositions
        {
            get { return _roundBattlePositions; }
        }
    
        /// <summary>
        /// ライトの色
        /// </summary>
        [SerializeField]
        protected Color ambient = Color.white;
        /// <summary>
        /// 明るさ
        /// </summary>
        [SerializeField]
        protected float ambientIntensity = 1f;

        /// <summary>
        /// ロボと戦隊のバトルイベントの場所
        /// </summary>
        [SerializeField]
        protected Transform _vsRobotPosition;
        /// <summary>
        /// ロボと戦隊のバトルイベントの場所
        /// </summary>
        public Transform vsRobotPosition
        {
            get { return _vsRobotPosition; }
        }

        /// <summary>
        /// ロボルート
        /// </summary>
        [SerializeField]
        protected Transform _robotRoot;
        /// <summary>
        /// ロボルート
        /// </summary>
        public Transform robotRoot
        {
            get { return _robotRoot; }
        }

        /// <summary>
        /// ロボ位置
        /// </summary>
        [SerializeField]
        protected Transform _robotTarget;
        /// <summary>
        /// ロボ位置
        /// </summary>
        public Transform robotTarget
        {
            get { return _robotTarget; }
        }

        /// <summary>
        /// ライティング設定
        /// </summary>
        public void SetupLight()
        {
            // Flat mode makes Unity light the scene with the single ambientLight colour set next,
            // rather than a gradient or skybox.
            RenderSettings.ambientMode = UnityEngine.Rendering.AmbientMode.Flat;
            RenderSettings.ambientLight = ambient;
            RenderSettings.ambientIntensity = ambientIntensity;

            // Each listed light is switched on through its GameObject, so the light object's
            // children are enabled along with it.
            int size = lights.Count;
            for (int i = 0; i < size; i++) {
                lights[i].gameObject.SetActive(true);
            }
        }
        /// <summary>
        /// Lightを非表示
        /// </summary>
        public void OffLight()
        {
            int size = lights.Count;
            for (int i = 0; i < size; i++) {
                lights[i].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// 作成時動作
        /// </summary>
        public void InitPrefab(bool isChangeMaterial)
        {
            // The lookup happens before the shader swap, so any MeshRenderers under this helper
            // child have their materials converted too, before the child is destroyed.
            Transform materials = transform.Find("materials");
            //materialの分岐
            if(isChangeMaterial){
                // Only active children are returned by this overload, so renderers under inactive
                // objects keep their shaders.
                MeshRenderer[] skinnedMesh = GetComponentsInChildren<MeshRenderer>();
                int len = skinnedMesh.Length;
                for (int i = 0; i < len; ++i) {
                    // The shared material is edited, so the change reaches every renderer that
                    // uses the same material asset, not just this one.
                    Material mat = skinnedMesh[i].sharedMaterial;
                    //StandardShaderで作成したマテリアルを対象にする
                    if (mat.shader.name == "Standard") {
                        string currentType = mat.GetTag("RenderType", false);

                        //加算合成だけ先に分岐
                        if (skinnedMesh[i].name.ToLower().StartsWith("add_")) {
                            mat.shader = Shader.Find("Sentai/Effect/Add");

                        } else if (currentType == "Opaque" || string.IsNullOrEmpty(currentType)) {
                            mat.shader = Shader.Find("Sentai/Background");

                        } else {
                            mat.shader = Shader.Find("Sentai/BackgroundTransparent");
                        }
                        // A queue of -1 makes the material use the new shader's own render queue
                        // instead of keeping the one it had under Standard.
                        mat.renderQueue = -1;
                    }
                }
            }

            //allMaterial変更用ヘルパーを削除
            if (materials != null) {
                DestroyImmediate(materials.gameObject);
            }
        }

        /// <summary>
        /// 表示設定
        /// </summary>
        /// <param name="isDisplay"></param>
        public void SetDisplay(bool isDisplay)
        {
            gameObject.SetActive(isDisplay);
        }


        /// <summary>
        /// バトルポジションにセットする
        /// </summary>
        /// <param name="battleRound"></param>
        public void SetBattlePosition(int battleRound)
        {
            // With no markers the object is reset to the identity transform in the else branch.
            if (roundBattlePositions != null && roundBattlePositions.Count > 0) {
                //ラウンドの設定が足りていない時最後の設定を利用
                if (battleRound >= roundBattlePositions.Count) {
                    battleRound = roundBattlePositions.Count - 1;
                }
                // The two negated arguments cancel, so this equals the inverse rotation applied to
                // minus the marker position scaled by the marker scale, the same as in
                // SetVsRobotPosition. For example, a marker at (2,0,0) with unit scale and no
                // rotation puts this object at (-2,0,0).
                transform.localPosition = Quaternion.Inverse(roundBattlePositions[battleRound].localRotation) * -Vector3.Scale(-roundBattlePositions[battleRound].localPosition, -roundBattlePositions[battleRound].localScale);
                transform.localRotation = Quaternion.Inverse(roundBattlePositions[battleRound].localRotation);
                transform.localScale = roundBattlePositions[battleRound].localScale;
            } else {
                transform.localPosition = Vector3.zero;
                transform.localRotation = Quaternion.identity;
                transform.localScale = Vector3.one;
            }
        }
        /// <summary>
        /// ロボと戦隊のイベントポジションにセットする
        /// </summary>
        public void SetVsRobotPosition()
        {
            if (vsRobotPosition != null) {
                // The offset is chosen so that the marker's scaled position, after the inverse
                // rotation, cancels against it and lands on the parent's origin.
                transform.localPosition = Quaternion.Inverse(vsRobotPosition.localRotation) * -Vector3.Scale(vsRobotPosition.localPosition, vsRobotPosition.localScale);
                transform.localRotation = Quaternion.Inverse(vsRobotPosition.localRotation);
                transform.localScale = vsRobotPosition.localScale;
            } else {
                transform.localPosition = Vector3.zero;
                transform.localRotation = Quaternion.identity;
                transform.localScale = Vector3.one;
            }
        }
    }
}
