/*
 * Manages the player's selected skin as a singleton that survives scene loads, pairing a static
 * table of 30 unlock conditions with a skinList of SkinInfo prefabs addressed by id - 1. It also
 * defines three groups of skin ids for AI use, mapping every skin id to one of them. Awake
 * restores the saved id from "SKINID", instantiates that skin and initialises ObjectManager.
 * SetSkin swaps the skin and then rebuilds stage, objects and player before saving. Unlock queries
 * mirror RoadManager but use their own format. UnlockHiddenSkin marks one hidden skin per day
 * number.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkinManager : MonoSingleton<SkinManager>
{
    /// <summary>
    /// Keyed by skin id 1..30; type indexes SkinTable.missionDesc and value is the goal, so id 16
    /// means "Clear 5 speed challenges".
    /// </summary>
    private static Dictionary<int, SkinTable> table;
    /// <summary>
    /// Three groups of ten skin ids; together they cover each id 1..30 once.
    /// </summary>
    public static List<List<int>> aiSkinTypeList;
    /// <summary>
    /// Values are the same list objects as in aiSkinTypeList, so changing one group's list changes
    /// it for every id mapped to that group.
    /// </summary>
    public static Dictionary<int, List<int>> aiSkinList;
    /// <summary>
    /// Filled with a key, so skin 25 uses the flag "UNLOCKEDSKIN_25".
    /// </summary>
    private const string NEW_UNLOCK_SKIN = "UNLOCKEDSKIN_{0}";

    public SkinInfo[]   skinList;
    public int          skinId;
    public SkinInfo     curSkinInfo;
    public Sprite       sprHidden;

    /// <summary>
    /// Position i belongs to day i + 1; these are the type-9 "Hidden skin" entries.
    /// </summary>
    private int[] hiddenList = { 25, 26, 27, 28, 29, 30 };

    static SkinManager()
    {
        Dictionary<int, SkinTable> temp = new Dictionary<int, SkinTable>();
        temp.Add(1,  new SkinTable( 1, 0,    0));
        temp.Add(2,  new SkinTable( 2, 0,    0));
        temp.Add(3,  new SkinTable( 3, 1,  100));
        temp.Add(4,  new SkinTable( 4, 1,  200));
        temp.Add(5,  new SkinTable( 5, 1,  500));
        temp.Add(6,  new SkinTable( 6, 1, 1000));
        temp.Add(7,  new SkinTable( 7, 2,   20));
        temp.Add(8,  new SkinTable( 8, 2,   30));
        temp.Add(9,  new SkinTable( 9, 2,   40));
        temp.Add(10, new SkinTable(10, 2,   50));
        temp.Add(11, new SkinTable(11, 2,   80));
        temp.Add(12, new SkinTable(12, 5,    3));
        temp.Add(13, new SkinTable(13, 5,    5));
        temp.Add(14, new SkinTable(14, 5,   10));
        temp.Add(15, new SkinTable(15, 5,   15));
        temp.Add(16, new SkinTable(16, 7,    5));
        temp.Add(17, new SkinTable(17, 7,   10));
        temp.Add(18, new SkinTable(18, 7,   15));
        temp.Add(19, new SkinTable(19, 8,    3));
        temp.Add(20, new SkinTable(20, 8,    5));
        temp.Add(21, new SkinTable(21, 8,   10));
        temp.Add(22, new SkinTable(22, 8,   15));
        temp.Add(23, new SkinTable(23, 8,   20));
        temp.Add(24, new SkinTable(24, 8,   30));
        temp.Add(25, new SkinTable(25, 9,    1));
        temp.Add(26, new SkinTable(26, 9,    2));
        temp.Add(27, new SkinTable(27, 9,    3));
        temp.Add(28, new SkinTable(28, 9,    4));
        temp.Add(29, new SkinTable(29, 9,    5));
        temp.Add(30, new SkinTable(30, 9,    6));
        table = temp;

        aiSkinTypeList = new List<List<int>>
        {
            new List<int>(){ 1,7,8,9,11,13,15,16,17,18 },
            new List<int>(){ 2,3,4,12,19,20,25,26,29,30 },
            new List<int>(){ 5,6,10,14,21,22,23,24,27,28 }
        };

        aiSkinList = new Dictionary<int, List<int>>
        {
            { 1,  aiSkinTypeList[0] },
            { 2,  aiSkinTypeList[1] },
            { 3,  aiSkinTypeList[1] },
            { 4,  aiSkinTypeList[1] },
            { 5,  aiSkinTypeList[2] },
            { 6,  aiSkinTypeList[2] },
            { 7,  aiSkinTypeList[0] },
            { 8,  aiSkinTypeList[0] },
            { 9,  aiSkinTypeList[0] },
            { 10, aiSkinTypeList[2] },
            { 11, aiSkinTypeList[0] },
            { 12, aiSkinTypeList[1] },
            { 13, aiSkinTypeList[0] },
            { 14, aiSkinTypeList[2] },
            { 15, aiSkinTypeList[0] },
            { 16, aiSkinTypeList[0] },
            { 17, aiSkinTypeList[0] },
            { 18, aiSkinTypeList[0] },
            { 19, aiSkinTypeList[1] },
            { 20, aiSkinTypeList[1] },
            { 21, aiSkinTypeList[2] },
            { 22, aiSkinTypeList[2] },
            { 23, aiSkinTypeList[2] },
            { 24, aiSkinTypeList[2] },
            { 25, aiSkinTypeList[1] },
            { 26, aiSkinTypeList[1] },
            { 27, aiSkinTypeList[2] },
            { 28, aiSkinTypeList[2] },
            { 29, aiSkinTypeList[1] },
            { 30, aiSkinTypeList[1] }
        };
    }

    public int[] GetHiddenList()
    {
        // Returns the array itself, so a caller that edits it changes this manager's list.
        return hiddenList;
    }

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
        // Falls back to skin 1 when nothing is saved.
        skinId = PlayerPrefs.GetInt("SKINID", 1);
        Init();
        // Runs after the skin instance exists, so ObjectManager is initialised with the restored
        // skin in place.
        MonoSingleton<ObjectManager>.Instance.Init();
        // Sets the format used by the parameterless ConfirmUnlock, which UnlockHiddenSkin depends
        // on.
        foreach (var t in table)
            t.Value.unlockname = NEW_UNLOCK_SKIN;
    }

    private void Init()
    {
        // Destroying the previous copy leaves only one SkinInfo instance under this object.
        if (curSkinInfo != null)
            Destroy(curSkinInfo.gameObject);
        curSkinInfo = Instantiate<SkinInfo>(skinList[skinId - 1], transform);
    }

    public void SetSkin(int id)
    {
        // Only ids above skinList.Length are rejected; nothing changes in that case.
        if (id > skinList.Length)
            return;

        skinId = id;
        Init();
        // Maps are rebuilt first, then ObjectManager with usePreShow set before its Init, then
        // StageManager and the player; the UI is flagged and the id saved last.
        MonoSingleton<StageManager>.Instance.InitMaps();
        ObjectManager.usePreShow = true;
        MonoSingleton<ObjectManager>.Instance.Init();
        MonoSingleton<StageManager>.Instance.Init();
        Player.Instance.Start();
        MonoSingleton<UI>.Instance.skin.hasChanged = true;
        PlayerPrefs.SetInt("SKINID", skinId);
    }

    public SkinInfo GetSkinInfo(int id)
    {
        // Written as id - 1 against the array bounds; only ids 1..skinList.Length return a prefab.
        if (id - 1 >= skinList.Length)
            return null;
        if (id - 1 < 0)
            return null;
        return skinList[id - 1];
    }

    public SkinTable GetTable(int id)
    {
        if (!table.ContainsKey(id))
            return null;
        return table[id];
    }

    public int GetMaxCount()
    {
        // Counts table entries (30), not skinList entries.
        return table.Count;
    }

    public int GetUnlockedCount()
    {
        int unlocked = 0;
        foreach (var s in table)
        {
            if (s.Value.IsUnlocked())
                ++unlocked;
        }

        return unlocked;
    }

    /// <summary>
    /// Returns how many entries are unlocked, have a nonzero value and still lack their flag.
    /// </summary>
    public int HasNewUnlockSkin()
    {
        int count = 0;
        foreach (var t in table)
        {
            if(t.Value.IsNewUnlocked(NEW_UNLOCK_SKIN))
            {
                ++count;
            }
        }
        return count;
    }

    /// <summary>
    /// Writes the flag for each such entry so they stop counting as new.
    /// </summary>
    public void ConfirmNewUnlockSkin()
    {
        foreach (var t in table)
        {
            if(t.Value.IsNewUnlocked(NEW_UNLOCK_SKIN))
            {
                t.Value.ConfirmUnlock(NEW_UNLOCK_SKIN);
            }
        }
    }

    /// <summary>
    /// First such key in the dictionary's enumeration order, or 0 when none.
    /// </summary>
    public int GetNewUnlockSkinId()
    {
        foreach (var t in table)
        {
            if(t.Value.IsNewUnlocked(NEW_UNLOCK_SKIN))
            {
                return t.Value.key;
            }
        }
        return 0;
    }

    /// <summary>
    /// Day 1 unlocks hiddenList[0], skin 25, and day 6 unlocks skin 30; days outside 1..6 match no
    /// index and do nothing.
    /// </summary>
    public void UnlockHiddenSkin(int day)
    {
        for(int i=0; i<hiddenList.Length; ++i)
        {
            if(i == day-1)
            {
                int id = hiddenList[i];
                SkinTable temp = GetTable(id);
                if (temp != null)
                    temp.ConfirmUnlock();
                // Stops at the match, so one call affects at most one skin.
                return;
            }
        }
    }
}
