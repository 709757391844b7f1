/*
 * Caches assets loaded from Unity's Resources folder, one entry per path, and counts how often
 * each path is asked for. Sync and async loads both go through GetAssetDataByPath; the coroutine
 * forms run on CtripManager.ShareInstance and return the asset through a callback. The instantiate
 * variants clone a loaded object through InstantiateSelf. The dictionary is created in Initialize,
 * which the Singleton base constructor calls.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ResourceManager : Singleton<ResourceManager>
{
    /// <summary>
    /// Keyed by the exact path string, so two spellings of one resource get separate entries.
    /// </summary>
    private Dictionary<string, AssetData> assets;
    public ResourceManager() { }

    /// <summary>
    /// Every call adds one to RefCount, even if the later load fails; this class only ever
    /// increases it.
    /// </summary>
    public AssetData GetAssetDataByPath(string path)
    {
        AssetData asset = null;
        if (assets.ContainsKey(path) == false)
        {
            asset = new AssetData();
            asset.Path = path;
            asset.RefCount = 0;
            assets.Add(path, asset);
        }
        else
        {
            asset = assets[path];
        }
        asset.RefCount++;
        return asset;
    }

    protected override void Initialize()
    {
        base.Initialize();
        assets = new Dictionary<string, AssetData>();
    }

    public Object LoadSync(string path)
    {
        AssetData asset = GetAssetDataByPath(path);
        if (asset != null)
        {
            return asset.LoadSync();
        }
        return null;
    }
    public void LoadSync(string path, System.Action<Object> action)
    {
        AssetData asset = GetAssetDataByPath(path);
        if (asset != null)
        {
            // The object arrives in a later frame through the callback, so the caller must not
            // expect it when this returns.
            CtripManager.ShareInstance.StartCoroutine(asset.LoadSync(action));
        }
    }
    public void LoadAsync(string path, System.Action<Object> action, System.Action<float> progress)
    {
        AssetData asset = GetAssetDataByPath(path);
        if (asset != null)
        {
            CtripManager.ShareInstance.StartCoroutine(asset.LoadAsync(action, progress));
        }
    }
    public void LoadAsync(string path, System.Action<Object> action)
    {
        AssetData asset = GetAssetDataByPath(path);
        if (asset != null)
        {
            CtripManager.ShareInstance.StartCoroutine(asset.LoadAsync(action));
        }
    }

    /// <summary>
    /// 实例化命令
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    private Object InstantiateSelf(Object obj)
    {
        // Logs and returns null both for null input and when Instantiate throws, so callers get
        // null instead of an exception.
        if (obj == null)
        {
            Debug.Log("InstantiateSelf obj is Null!");
            return null;
        }
        try
        {
            return GameObject.Instantiate(obj);
        }
        catch (System.Exception ex)
        {
            Debug.Log(ex.Message);
        }
        return null;
    }

    /// <summary>
    /// 同步加载,并且实例化
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public Object LoadSyncAndInstantiate(string path)
    {
        Object obj = LoadSync(path);
        if (obj != null)
        {
            return InstantiateSelf(obj);
        }
        return null;
    }

    /// <summary>
    /// 同步加载,并且实例化
    /// </summary>
    /// <param name="path"></param>
    /// <param name="action"></param>
    public void LoadSyncAndInstantiate(string path, System.Action<Object> action)
    {
        if (action == null)
        {
            Debug.Log("LoadSyncAndInstantiate action is Null!");
            return;
        }
        // The callback runs only when the load produced an object. A failed load never calls
        // action, while a failed instantiate passes null to it.
        LoadSync(path, (Object _obj) =>
        {
            if (_obj != null)
            {
                action(InstantiateSelf(_obj));
            }
        });
    }

    /// <summary>
    /// 异步加载,并且实例化
    /// </summary>
    /// <param name="path"></param>
    /// <param name="action"></param>
    /// <param name="progress"></param>
    public void LoadAsyncAndInstantiate(string path, System.Action<Object> action, System.Action<float> progress)
    {
        if (action == null)
        {
            Debug.Log("LoadSyncAndInstantiate action is Null!");
            return;
        }
        LoadAsync(path, (Object _obj) =>
        {
            if (_obj != null)
            {
                action(InstantiateSelf(_obj));
            }
        }, progress);
    }
    /// <summary>
    /// 异步加载,并且实例化
    /// </summary>
    /// <param name="path"></param>
    /// <param name="action"></param>
    public void LoadAsyncAndInstantiate(string path, System.Action<Object> action)
    {
        LoadAsyncAndInstantiate(path, action, null);
    }

    #region //---资源数据-----------------------------------

    /// <summary>
    /// One entry per path that holds the loaded object; once Obj is set, later loads return it
    /// without touching Resources again.
    /// </summary>
    public class AssetData
    {
        public AssetData() { }

        public string Path { get; set; }
        public Object Obj { get; private set; }
        private bool IsOk => Obj != null;
        public int RefCount { get; set; }

        /// <summary>
        /// 加载资源
        /// </summary>
        private void ResourceLoad()
        {
            try
            {
                if (!IsOk)
                {
                    // If Resources.Load finds nothing, Obj stays null and IsOk false, so the next
                    // load tries again.
                    Obj = Resources.Load(Path);
                }
            }
            catch (System.Exception ex)
            {
                Debug.Log("ResourceLoad Error!" + ex.Message);
            }
        }

        public Object LoadSync()
        {
            if (!IsOk)
            {
                ResourceLoad();
            }
            return Obj;
        }

        /// <summary>
        /// 同步加载资源
        /// </summary>
        /// <param name="action"></param>
        /// <returns></returns>
        public IEnumerator LoadSync(System.Action<Object> action)
        {
            if (action == null)
            {
                Debug.Log("LoadSync action is Null!");
                yield break;
            }
            // An asset that is already loaded is delivered at once, inside the StartCoroutine
            // call. Otherwise the routine waits one frame, loads, and waits one more frame before
            // the callback.
            if (IsOk)
            {
                action(Obj);
                yield break;
            }
            else
            {
                yield return null;
                if (!IsOk)
                {
                    ResourceLoad();
                    yield return null;
                }
                if (IsOk)
                {
                    action(Obj);
                }
            }
        }

        /// <summary>
        /// 异步加载
        /// </summary>
        /// <param name="action"></param>
        /// <param name="progress"></param>
        /// <returns></returns>
        public IEnumerator LoadAsync(System.Action<Object> action, System.Action<float> progress)
        {
            if (action == null)
            {
                Debug.Log("LoadAsync action is Null!");
                yield break;
            }
            if (IsOk)
            {
                action(Obj);
                yield break;
            }
            ResourceRequest req = Resources.LoadAsync(Path);
            // Progress is reported each frame until the request finishes, but not once more after
            // isDone.
            while (req.progress < 0.9f)
            {
                if (progress != null)
                {
                    progress(req.progress);
                }
                yield return null;
            }
            while (!req.isDone)
            {
                if (progress != null)
                {
                    progress(req.progress);
                }
                yield return null;
            }
            // Obj is stored even when null, and action then receives null. Two async loads of the
            // same path started before either finishes each make their own request.
            Obj = req.asset;
            action(Obj);
        }

        public IEnumerator LoadAsync(System.Action<Object> action)
        {
            return LoadAsync(action, null);
        }
    }

    #endregion
}
