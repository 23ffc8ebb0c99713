/*
 * Keeps one instance of the chosen tail under this object. Awake reads the saved id and builds it,
 * and SetSkin swaps it, calls Player.InitTail and saves the id. The static table tracks each
 * tail's unlock progress and its newly-unlocked flag for the list screen.
 */
using System.Collections.Generic;
using UnityEngine;

public class TailManager : MonoSingleton<TailManager>
{
    private static Dictionary<int, SkinTable> table;
    private const string NEW_UNLOCK_SKIN = "UNLOCKEDTAIL_{0}";

    public TailInfo[]  tailList;
    public int         tailId;
    public TailInfo    curInfo;

    /// <summary>
    /// Keyed by tail id from 1, with the same type and goal columns as RoadManager's table; tail 1
    /// is free.
    /// </summary>
    static TailManager()
    {
        Dictionary<int, SkinTable> temp = new Dictionary<int, SkinTable>();
        temp.Add(1, new SkinTable(1, 0,  0));
        temp.Add(2, new SkinTable(2, 2, 10));
        temp.Add(3, new SkinTable(3, 4,  2));
        temp.Add(4, new SkinTable(4, 5,  3));
        temp.Add(5, new SkinTable(5, 2, 50));
        temp.Add(6, new SkinTable(6, 1, 300));
        // Every entry gets the same unlock-name format that HasNewUnlockSkin and
        // ConfirmNewUnlockSkin pass in.
        foreach (var t in temp)
            t.Value.unlockname = NEW_UNLOCK_SKIN;
        table = temp;
    }

    private void Awake()
    {
        // The object outlives scene reloads, so the tail is not rebuilt on each reload.
        DontDestroyOnLoad(gameObject);
        tailId = PlayerPrefs.GetInt("TAILID", 1);
        Init();
    }

    private void Init()
    {
        // The previous copy is destroyed first, so only one tail stays under this object.
        if (curInfo != null)
            Destroy(curInfo.gameObject);
        // Ids start at 1 and tailList at 0, so tail 3 uses tailList[2].
        curInfo = Instantiate<TailInfo>(tailList[tailId - 1], transform);
    }

    public void SetSkin(int id)
    {
        tailId = id;
        Init();
        Player.Instance.InitTail();
        PlayerPrefs.SetInt("TAILID", tailId);
    }

    public TailInfo GetInfo(int id)
    {
        return tailList[id - 1];
    }

    public SkinTable GetTable(int id)
    {
        return table[id];
    }

    public int GetMaxCount()
    {
        return table.Count;
    }

    public int GetUnlockedCount()
    {
        int unlocked = 0;
        // Counts every tail that has reached its goal, including the free tail 1.
        foreach (var t in table)
        {
            if (t.Value.IsUnlocked())
                ++unlocked;
        }
        return unlocked;
    }

    public int HasNewUnlockSkin()
    {
        int count = 0;
        foreach (var t in table)
        {
            if (t.Value.IsNewUnlocked(NEW_UNLOCK_SKIN))
                ++count;
        }
        return count;
    }

    public void ConfirmNewUnlockSkin()
    {
        foreach (var t in table)
        {
            // Only tails still flagged as new are confirmed, so the next HasNewUnlockSkin call
            // returns 0.
            if (t.Value.IsNewUnlocked(NEW_UNLOCK_SKIN))
                t.Value.ConfirmUnlock(NEW_UNLOCK_SKIN);
        }
    }
}
