/*
 * Loads a boss model and an idle motion from asset bundles and shows the model under modelRoot.
 * CreateBossModel starts a coroutine that loads both assets in one batch and instantiates the
 * model. It then gives the model an override controller whose "Idle" clip is the loaded motion,
 * replaces the model held in bossModel, and calls OnFinish. Only one model is kept at a time, and
 * RemoveBossModel destroys it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sentai;


public class StageDetailBossModel : CustomMonoBehaviour
{
    /// <summary>
    /// モデルの表示先
    /// </summary>
    [SerializeField]
    Transform modelRoot;

    /// <summary>
    /// ベースとなるコントローラ
    /// </summary>
    [SerializeField]
    private RuntimeAnimatorController baseController;

    /// <summary>
    /// アニメーター
    /// </summary>
    [SerializeField]
    Animator anim;

    /// <summary>
    /// 現在表示している
    /// </summary>
    GameObject bossModel;

    /// <summary>
    /// キャラモデルを作成
    /// </summary>
    /// <param name="modelName">モデル名</param>
    /// <param name="isMale">男性か</param>
    public void CreateBossModel(string modelName, bool isMale, Action OnFinish = null)
    {
        // Each call runs its own load; when a load finishes, it destroys whatever model is held at
        // that moment and keeps its own.
        StartCoroutine(LoadBossModel(modelName, isMale, OnFinish));
    }

    public void RemoveBossModel()
    {
        // The field isn't cleared, so it keeps referring to the destroyed object.
        if (bossModel != null)
        {
            Destroy(bossModel);
        }
    }

    /// <summary>
    /// ボスのモデルをロードして再生
    /// </summary>
    private IEnumerator LoadBossModel(string modelName, bool isMale, Action OnFinish)
    {
        //モデルデータのロード
        string modelPath = AssetBundleUtility.GetAssetBundlePath(AssetBundleType.unit, modelName);

        //モーションデータのロード
        string motionName = isMale ? "ch00_ml_0000" : "ch00_fl_0000";
        // The motion is a fixed clip chosen by gender.
        string motionPath = AssetBundleUtility.GetAssetBundlePath(AssetBundleType.animationclip, motionName);

        //同時ロード用
        List<string> pathList = new List<string>();
        pathList.Add(modelPath);
        pathList.Add(motionPath);

        // Both bundles are requested together, and the coroutine resumes only after the load
        // completes.
        yield return ResourceManager.LoadAssets(pathList.ToArray());

        //プレハブ複製し、プレハブの設定に従って配置
        GameObject prefab = ResourceManager.GetAsset<GameObject>(modelPath);
        GameObject unitObject = Instantiate(prefab);
        UnitModelAccessor modelAccessor = unitObject.GetComponent<UnitModelAccessor>();
        // worldPositionStays false keeps the prefab's own local offset, rotation and scale under
        // modelRoot.
        unitObject.transform.SetParent(modelRoot, false);

        //アニメーションの上書き
        AnimatorOverrideController overrideController = new AnimatorOverrideController();
        // The override starts from baseController and replaces only the clip in its "Idle" slot.
        overrideController.runtimeAnimatorController = baseController;
        overrideController["Idle"] = ResourceManager.GetAsset<AnimationClip>(motionPath);

        //コントローラからモデルにアニメーション再生を指定
        modelAccessor.SetController(overrideController);

        // The old model is destroyed only after the new one exists, and before bossModel is
        // reassigned, so the new model isn't the one removed.
        RemoveBossModel();
        //再生し、保持
        anim.Play("Entry", 0, 0);
        // anim is the serialized Animator on this component, not the new model's; its "Entry"
        // state restarts from the beginning.
        bossModel = unitObject;

        if (OnFinish != null)
        {
            OnFinish();
        }
    }

}
