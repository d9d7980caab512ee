/*
 * Preloads every asset in the "panel" asset bundle, a fixed list of extra prefabs, a fixed list of
 * materials and the "backmask" sprite. Each load reports back through one shared countdown
 * closure, which turns the remaining count into a progress fraction for the caller. When the count
 * reaches zero it unloads the bundle, sends the end game-flow event and calls the completion
 * callback. All loads are started from inside the bundle-loaded callback, so nothing is counted
 * until the bundle is available.
 */
using assetBundleManager;
using assetManager;
using gameObjectFactory;
using materialFactory;
using System;
using textureFactory;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 加载资源组件
/// </summary>
public class AssetLoadUtils
{
    //@@GAMEPATCH 额外的预加载prefab
    private static readonly string[] loadPrefabList = new string[] {
        "HexCell",
        "RoleBase",
        "ArrowHead",
        "FormationHeroIcon_AutoChess",
        "UIHexCell",
        "PointWay",
        "BloodContainer",
        "EmissionBase",
        "common_effect_summon_boss",
        "common_effect_summon_mercenary",
        "common_effect_summon_minion",
    };
    //@@GAMEPATCH 额外的预加载material
    private static readonly string[] loadMaterialList = new string[] {
        "UIDefault",
        "UIGrey",
        "UIDefaultDark",
        "LightningMat",
        "ArrowMeshMat",
        "laserMat",
        "WeaponStreak1",
        "WeaponStreak13",
        "WeaponStreak2",
        "FrozenMat",
        "GoldMat",
    };
    /// <summary>
    /// 预加载特效 预制
    /// </summary>
    /// <param name="loadProgressCallback">调用加载进度</param>
    public static void PreloadPanelsAsync(Action<float> loadProgressCallback, Action completedCallback)
    {
        //@@CALL [GAMEFLOW]GAMEFLOW_LOADASSET_START -客户端
        APIGame.ddnaManager.SendGameFlow("GAMEFLOW_LOADASSET_START", "<NULL>", string.Empty, string.Empty);

        AssetBundleManager.Instance.Load("panel", (panelAb) =>
        {
            string[] assetNames = panelAb.GetAllAssetNames();
            // The total is panel assets plus both fixed lists plus one for the backmask sprite.
            // For example, 20 panel assets give 20 + 11 + 11 + 1 = 43.
            int maxNum = assetNames.Length + loadPrefabList.Length + loadMaterialList.Length + 1;
            int num = maxNum;
            Action oneLoadOver = () =>
            {
                num -= 1;
                // Progress is the finished fraction. With maxNum 43, the first completion leaves
                // num at 42 and reports 1 - 42/43 ≈ 0.023; the last one reports exactly 1.
                float value = 1f - num * 1f / maxNum;
                loadProgressCallback(value);
                // Completion runs only on the step that brings num to exactly zero, so every
                // counted load must call back once for the callback to fire.
                if(num == 0)
                {
                    // -- 所有加载完成后，执行回调
                    AssetBundleManager.Instance.Unload("panel");
                    //@@CALL [GAMEFLOW]GAMEFLOW_LOADASSET_END -客户端 
                    APIGame.ddnaManager.SendGameFlow("GAMEFLOW_LOADASSET_END", "<NULL>", string.Empty, string.Empty);
                    completedCallback();
                }
            };


            string pan1;
            for (int i = 0; i < assetNames.Length; i++)
            {
                // Bundle entries are full paths, so each is reduced to the asset name that the
                // factory is keyed by.
                pan1 = AssetManagerDataFactory.GetAssetNameByPath(assetNames[i]);
                GameObjectFactory.Instance.PreloadGameObject(pan1,  oneLoadOver);
                GameObjectFactory.Instance.Hold(pan1);     //长驻所有界面
            }

            //@@GAMEPATCH
            string _prefabName2;
            for (int _j = 0; _j < loadPrefabList.Length; _j++)
            {
                _prefabName2 = loadPrefabList[_j];
                // Extra prefabs are counted and held just like panel prefabs, sharing the same
                // countdown.
                GameObjectFactory.Instance.PreloadGameObject(_prefabName2,  oneLoadOver);
                GameObjectFactory.Instance.Hold(_prefabName2);
            }

            // The loaded material is ignored here; the callback only advances the shared
            // countdown.
            Action<Material> mloadedCallback = (_mat) =>
            {
                oneLoadOver();
            };
            string _materialName;
            for (int _k = 0; _k < loadMaterialList.Length; _k++)
            {
                _materialName = loadMaterialList[_k];
                MaterialFactory.Instance.GetMaterial(_materialName, mloadedCallback);
            }

            Action<Sprite> _tloadedCallback = (_sp) =>
            {
                oneLoadOver();
            };
            // This sprite load is the "+1" in maxNum, and its callback likewise only advances the
            // countdown.
            TextureFactory.Instance.GetTexture<Sprite>("backmask", _tloadedCallback, true);
        });
    }
}
