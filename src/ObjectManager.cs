using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pools the track objects of the current skin and the hit effects, keyed by name ("ball1",
/// "jumpbox2", "comboLR", "FxSplash", ...). It lives beside SkinManager in the Ready scene and is
/// kept across scene loads, so the pooled copies wait under it until a Map takes them.
/// </summary>
public class ObjectManager : MonoSingleton<ObjectManager>
{
    /// <summary>
    /// When set, Init makes one copy of each new prefab and shows it once, so the first use on the
    /// road does not pay for it.
    /// </summary>
    public static bool usePreShow = false;

    public GameObject FxBallGlow;
    public GameObject FxGlowParticle;
    public GameObject FxSplash;
    public GameObject FxPoint;
    public GameObject WordObject;
    public GameObject WordLR;

    private Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
    // Copies waiting under this object, and copies handed out by GetObject.
    private Dictionary<string, List<GameObject>> pools = new Dictionary<string, List<GameObject>>();
    private Dictionary<string, List<GameObject>> shown = new Dictionary<string, List<GameObject>>();

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// SkinManager calls this from its Awake (maybe before this object's own Awake) and again after
    /// a skin change, once the roads have given their objects back.
    /// </summary>
    public void Init()
    {
        SkinInfo skin = MonoSingleton<SkinManager>.Instance.curSkinInfo;

        SetPrefab("ball1", skin.ball1);
        SetPrefab("ball2", skin.ball2);
        SetPrefab("ball3", skin.ball3);
        SetPrefab("jumpbox1", skin.jumpbox1);
        SetPrefab("jumpbox2", skin.jumpbox2);
        SetPrefab("jumpbox3", skin.jumpbox3);
        SetPrefab("combo1", skin.combo1);
        SetPrefab("combo2", skin.combo2);
        SetPrefab("combo3", skin.combo3);
        SetPrefab("comboLR", skin.comboLR);
        SetPrefab("ballLR", skin.ballLR);

        SetPrefab("FxBallGlow", FxBallGlow);
        SetPrefab("FxGlowParticle", FxGlowParticle);
        SetPrefab("FxSplash", FxSplash);
        SetPrefab("FxPoint", FxPoint);
        SetPrefab("WordObject", WordObject);
        SetPrefab("WordLR", WordLR);
    }

    private void SetPrefab(string key, GameObject prefab)
    {
        if (prefabs.ContainsKey(key))
        {
            if (prefabs[key] == prefab)
                return;

            // The skin changed: copies of the old prefab go away.
            foreach (var obj in pools[key])
                Destroy(obj);
            foreach (var obj in shown[key])
            {
                if (obj != null)
                    Destroy(obj);
            }
            pools[key].Clear();
            shown[key].Clear();
        }
        else
        {
            pools.Add(key, new List<GameObject>());
            shown.Add(key, new List<GameObject>());
        }

        prefabs[key] = prefab;

        if (usePreShow)
        {
            var obj = Create(key);
            obj.SetActive(true);
            obj.SetActive(false);
            pools[key].Add(obj);
        }
    }

    private GameObject Create(string key)
    {
        var obj = Instantiate(prefabs[key], transform);
        obj.name = key;
        obj.SetActive(false);
        return obj;
    }

    /// <summary>
    /// Hands out an inactive copy named by its key, still parented here; null for an unknown key.
    /// </summary>
    public GameObject GetObject(string key)
    {
        if (!prefabs.ContainsKey(key))
            return null;

        GameObject obj;
        var pool = pools[key];
        if (pool.Count > 0)
        {
            obj = pool[pool.Count - 1];
            pool.RemoveAt(pool.Count - 1);
        }
        else
        {
            obj = Create(key);
        }

        shown[key].Add(obj);
        return obj;
    }

    /// <summary>
    /// Hides the object. A copy handed out under that key goes back to its pool; anything else (a
    /// ball inside a moving group, a copy already given back) is only hidden.
    /// </summary>
    public void PushObject(string key, GameObject obj)
    {
        obj.SetActive(false);

        if (shown.ContainsKey(key) && shown[key].Remove(obj))
        {
            obj.transform.SetParent(transform);
            pools[key].Add(obj);
        }
    }

    public void HideAll()
    {
        foreach (var key in shown.Keys)
            HideAll(key);
    }

    public void HideAll(string key)
    {
        var list = shown[key];
        for (int i = list.Count - 1; i >= 0; i--)
        {
            // Copies left under objects of an unloaded scene were destroyed with it.
            if (list[i] != null)
                PushObject(key, list[i]);
        }
        list.Clear();
    }
}
