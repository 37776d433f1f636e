/*
 * Builds lowercase asset-bundle paths from a bundle type and an asset path, and loads assets
 * through ResourceManager. The extension added depends on the type: .anim for animation types,
 * .png for the listed image types, .tga for textures, and .prefab for everything else. Other
 * helpers count how many files a set of bundles needs, each bundle plus its dependencies, using
 * names taken from the master asset list.
 */
using UnityEngine;
using System.Collections.Generic;
using Sentai.AssetBundles;

namespace Sentai
{
    /// <summary>
    /// AssetBundle進化記録
    /// Unity3D:
    /// effect:
    /// shaders:
    /// unit:
    /// Sounds:
    /// animations:
    /// textures:
    ///   card:
    ///   unit:
    ///   glyph:
    ///   thumb:
    /// </summary>
    public class AssetBundleUtility {

        /// <summary>
        /// Common prefix of every bundle path; already lowercase, like the final result.
        /// </summary>
        public const string ASSET_BUNDLE_PATH = "assets/sentai/assetbundles/";

        /// <summary>
        /// バトルに特化して記録
        /// バトル、assetbundle内の構成
        /// ModelPrefabs : ユニットプレハブ
        /// effect : エフェクトプレハブ 
        /// animations : アニメーションcontroller
        /// textures : モデルの装備可能アニメーション群
        /// </summary>
        public static string GetAssetBundlePath(AssetBundleType type, string assetPath)
        {
            // The enum member name becomes a folder, e.g. "assets/sentai/assetbundles/cards/".
            string url = ASSET_BUNDLE_PATH + type + "/";

            // Both animation types share the .anim extension.
            if (type == AssetBundleType.animation || type == AssetBundleType.animationclip)
            {
                url += assetPath + ".anim";
            }
            else if (
                type == AssetBundleType.cards ||
                type == AssetBundleType.logo ||
                type == AssetBundleType.hpcover ||
                type == AssetBundleType.itemicon ||
                type == AssetBundleType.warsbanner ||
                type == AssetBundleType.homebanner ||
                type == AssetBundleType.gashabanner ||
                type == AssetBundleType.gashabutton ||
                type == AssetBundleType.gashastamp ||
             type == AssetBundleType.tutorial || // チュートリアル吹き出しAssetBundle
                type == AssetBundleType.uibackground || // 任務AssetBundle
                type == AssetBundleType.shop ||   // 買物xxBundle
             type == AssetBundleType.tutorialmask
            )
            {
                // Example: cards with "Card_001" becomes
                // "assets/sentai/assetbundles/cards/card_001.png" after lowercasing.
                url += assetPath + ".png";
            }
            else if (type == AssetBundleType.textures)
            {
                // Only the textures type uses .tga.
                url += assetPath + ".tga";
            }
            else
            {
                // Any type not listed above is treated as a prefab.
                url += assetPath + ".prefab";
            }
            // The whole path is lowercased, so asset names differing only in case map to the same
            // path.
            return url.ToLower();
        }


        /// <summary>抽象化した型からAssetBundlePathを取得しアセットを取得する：これが理想なのだが、引数がいるものは例外ですね。</summary>
        public static T GetAsset<T>(AssetBundleType type, string assetPath) where T : Object
        {
            string path = GetAssetBundlePath(type, assetPath);

            // Loads through the same path builder, so the type decides the extension searched for.
            return ResourceManager.GetAsset<T>(path);
        }

        /// <summary>指定したアセットバンドルに必要なアセットデータ数を取得する</summary>
        public static int GetAssetBundleFileCount(string[] paths)
        {
            // Example: two bundles with 3 and 0 dependencies give 1 + 3 + 1 + 0 = 5 files.
            var assets = paths;
            var fileCount = 0;

            foreach (var asset in assets)
            {
                fileCount++;
                fileCount += AssetBundleManager.GetDependenciesNum(asset);
            }
            return fileCount;
        }

        /// <summary>
        /// サーバー上の全AssetBundleパスを取得する
        /// </summary>
        public static string[] GetAllAssetBundleNames()
        {
            // Names are kept in master-data order, duplicates included.
            var assetNames = new List<string>();
            var assets = MasterDataAssetList.GetAllAssetData();
            foreach (var asset in assets)
            {
                assetNames.Add(asset.assetBundleName);
            }

            return assetNames.ToArray();
        }

        /// <summary>全AssetBundle内に必要なアセットデータ数を取得する</summary>
        public static int GetAllAssetBundleFileCount()
        {
            // Same counting as GetAssetBundleFileCount, applied to every bundle in the master
            // list.
            var assets = GetAllAssetBundleNames();
            var fileCount = 0;

            foreach (var asset in assets)
            {
                fileCount++;
                fileCount += AssetBundleManager.GetDependenciesNum(asset);
            }
            return fileCount;
        }

    }
}
