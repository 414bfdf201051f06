/*
 * Keeps one lazily created table that maps asset names to AssetBase entries for car bundles and
 * server-hosted scenes. BuildAssetMap fills the table from car data and scene tables, and it must
 * run before any lookup can find an entry. GetCar either answers at once for an entry that is
 * already loaded or downloaded, or stores the callback on the entry and hands the entry to
 * DownloadManager.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SevenZip.Compression.LZMA;

public class AssetManager {

    private static AssetManager _instance = null;

    private Dictionary<string, AssetBase> assetMap;

    public AssetManager()
    {
    }

    public static AssetManager Instance
    {
        get
        {
            if (AssetManager._instance == null)
            {
                AssetManager._instance = new AssetManager();
                AssetManager._instance.Init();

                Debug.Log("AssetManager initiliazed!");
            }
            return AssetManager._instance;
        }
    }

    public static void Destroy()
    {
        try
        {
            // This only drops the reference, so the next Instance call builds a new manager whose
            // table stays empty until BuildAssetMap runs again.
            AssetManager._instance = null;
            Debug.Log("gamepreferences destroyed!");
        }
        catch (Exception ex)
        {
            LogUtils.w(ex);
        }
        finally
        {
        }
    }
    void Init()
    {
        GlobalDefine.init(false);

        if (assetMap == null)
        {
            assetMap = new Dictionary<string, AssetBase>();
        }
    }

    public void BuildAssetMap()
    {
        if (assetMap == null)
        {
            assetMap = new Dictionary<string, AssetBase>();
        }
        // Each rebuild starts from an empty table. If there is no car data, the method returns
        // with the table left empty, and no scene entries are added either.
        assetMap.Clear();
        Debug.Log("application platform: " + Application.platform);
        DataCar[] arrCar = DataLoader.GetCarDataArray();
        if (arrCar == null) return;
        Debug.Log("asset manager: is galaxy: " + GlobalDefine.IsGalaxyY());

        // Every car is renamed to the one local bundle here, so the duplicate check below keeps
        // only the first entry, named galaxy.
        if (GlobalDefine.IsGalaxyY())
        {
            for (int i = 0; i < arrCar.Length; i++)
            {
                arrCar[i].carCode = "galaxy";
                arrCar[i].needDownload = false;
            }
        }

        for (int i = 0; i < arrCar.Length; i++)
        {
            AssetBase asset = new AssetBase();
            asset.name = arrCar[i].carCode;
            // A car code abc gives the bundle file abcall.unity3d, and needDownload picks the
            // server or the local source.
            asset.nameFull = asset.name + "all.unity3d";
            asset.type = arrCar[i].needDownload ? AssetType.Server : AssetType.Local;
            asset.Init();

            if (!assetMap.ContainsKey(asset.name))
            {
                assetMap.Add(asset.name, asset);
            }
        }

        #region maps

        for (int i = 0; i < Var.sceneName.Length; i++)
        {
            // 服务器地图？？？
            if (Var.sceneStorePos[i] == 0)
            {
                continue;
            }

            AssetBase map = new AssetBase();
            map.name = Var.sceneName[i];
            map.nameFull = map.name + ".unity3d";
            map.type = AssetType.Server;
            map.Init();

            // Scene names must be unique and must not match any car code, because Add throws on a
            // repeated key. sceneStorePos is read at the same index, so it needs at least as many
            // entries as sceneName.
            assetMap.Add(map.name, map);
        }
        #endregion
    }

    public AssetBase GetCar(string name, Action<AssetBase> onFinish)
    {
        AssetBase asset = GetAsset(name);


        // On desktop players and editors the entry is marked as downloaded, so the callback always
        // runs at once.
        if (Application.platform == RuntimePlatform.OSXPlayer
            || Application.platform == RuntimePlatform.OSXEditor
            || Application.platform == RuntimePlatform.WindowsPlayer
            || Application.platform == RuntimePlatform.WindowsEditor)
        {
            asset.IsDownloadSuccess = true;
        }
        Debug.Log("===== " + asset.type + "  " + asset.IsDownloadSuccess);
        // Returns null when onFinish has already run synchronously. Otherwise it returns the
        // queued entry, and onFinish fires later from the download path.
        if (asset.isLoaded || asset.IsDownloadSuccess)
        {
            onFinish(asset);
            return null;
        }
        asset.onFinish = onFinish;
        DownloadManager.Instance.Download(asset);
        return asset;
    }
    
    public AssetBase GetAsset(string name)
    {
        if (Utils.isNull(name))
        {
            return null;
        }

        AssetBase asset = null;
        if (!assetMap.TryGetValue(name, out asset))
        {
            return null;
        }
        return asset;
    }
}
