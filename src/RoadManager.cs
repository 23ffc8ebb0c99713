/*
 * Keeps the chosen road as a singleton that survives scene loads. It pairs a static table of road
 * unlock conditions with a roadList of RoadInfo prefabs, both addressed by a 1-based id. Awake
 * restores the saved id from PlayerPrefs key "ROADID", instantiates that prefab as a child, then
 * gives every table entry this manager's flag format. SetSkin replaces the instance, has
 * StageManager reapply the road material and saves the id. The unlock queries defer to SkinTable,
 * which checks game stats and PlayerPrefs flags named from the format and each entry's key.
 */
using System.Collections.Generic;
using UnityEngine;

public class RoadManager : MonoSingleton<RoadManager>
{
    /// <summary>
    /// Keyed by road id; each entry's type indexes SkinTable.missionDesc and its value is the goal,
    /// so id 4 means "Play 8 days".
    /// </summary>
    private static Dictionary<int, SkinTable> table;
    /// <summary>
    /// The {0} is filled with a table key to name a PlayerPrefs flag, so key 3 gives
    /// "UNLOCKEDROAD_3".
    /// </summary>
    private const string NEW_UNLOCK_SKIN = "UNLOCKEDROAD_{0}";

    /// <summary>
    /// Indexed by id - 1, so road id 1 is roadList[0].
    /// </summary>
    public RoadInfo[]  roadList;
    public int         roadId;
    public RoadInfo    curRoadInfo;

    static RoadManager()
    {
        Dictionary<int, SkinTable> temp = new Dictionary<int, SkinTable>();
        temp.Add(1,  new SkinTable( 1, 0,    0));
        temp.Add(2,  new SkinTable( 2, 3,    1));
        temp.Add(3,  new SkinTable( 3, 3,    5));
        temp.Add(4,  new SkinTable( 4, 3,    8));
        temp.Add(5,  new SkinTable( 5, 3,   12));
        temp.Add(6,  new SkinTable( 6, 3,   15));
        temp.Add(7,  new SkinTable( 7, 4,    2));
        temp.Add(8,  new SkinTable( 8, 4,    3));
        temp.Add(9,  new SkinTable( 9, 4,    5));
        temp.Add(10, new SkinTable(10, 4,    7));
        temp.Add(11, new SkinTable(11, 4,   14));
        temp.Add(12, new SkinTable(12, 4,   21));
        temp.Add(13, new SkinTable(13, 2,  100));
        temp.Add(14, new SkinTable(14, 2,  120));
        temp.Add(15, new SkinTable(15, 2,  150));
        table = temp;
    }

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
        // Falls back to road 1 when nothing has been saved yet.
        roadId = PlayerPrefs.GetInt("ROADID", 1);
        Init();
        // Sets the format used by SkinTable's parameterless ConfirmUnlock and its type-0 flag
        // check in IsUnlocked.
        foreach (var t in table)
            t.Value.unlockname = NEW_UNLOCK_SKIN;
    }

    private void Init()
    {
        // Destroying the previous copy leaves only one RoadInfo instance under this object.
        if (curRoadInfo != null)
            Destroy(curRoadInfo.gameObject);
        // roadId must lie in 1..roadList.Length for this index.
        curRoadInfo = Instantiate<RoadInfo>(roadList[roadId - 1], transform);        
    }

    public void SetSkin(int id)
    {
        // Ids above roadList.Length are ignored, leaving the current road and saved id unchanged.
        if (id > roadList.Length)
            return;

        roadId = id;
        Init();
        // Runs after Init has replaced curRoadInfo; the id is saved only after this call.
        MonoSingleton<StageManager>.Instance.ApplyRoadMaterial();
        PlayerPrefs.SetInt("ROADID", roadId);
    }

    public RoadInfo GetInfo(int id)
    {
        // Returns the prefab from roadList, not the live instance, and null for ids outside
        // 1..roadList.Length.
        if (id > roadList.Length)
            return null;
        if (id < 1)
            return null;
        return roadList[id - 1];
    }

    public SkinTable GetTable(int id)
    {
        if (!table.ContainsKey(id))
            return null;
        return table[id];
    }

    public int GetMaxCount()
    {
        // Counts table entries, not roadList entries.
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
    /// Returns a count, not a flag: entries whose condition is met, whose value is nonzero and
    /// whose flag is not yet 1.
    /// </summary>
    public int HasNewUnlockSkin()
    {
        int count = 0;
        foreach (var t in table)
        {
            if (t.Value.IsNewUnlocked(NEW_UNLOCK_SKIN))
            {
                ++count;
            }
        }
        return count;
    }

    /// <summary>
    /// Writes the flag for each such entry, so HasNewUnlockSkin returns 0 afterwards.
    /// </summary>
    public void ConfirmNewUnlockSkin()
    {
        foreach (var t in table)
        {
            if (t.Value.IsNewUnlocked(NEW_UNLOCK_SKIN))
            {
                t.Value.ConfirmUnlock(NEW_UNLOCK_SKIN);
            }
        }
    }

    /// <summary>
    /// Returns the key of the first such entry in the dictionary's enumeration order, or 0 when
    /// there is none.
    /// </summary>
    public int GetNewUnlockSkinId()
    {
        foreach (var t in table)
        {
            if (t.Value.IsNewUnlocked(NEW_UNLOCK_SKIN))
            {
                return t.Value.key;
            }
        }
        return 0;
    }
}
