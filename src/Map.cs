/*
 * Builds a stage's runtime contents from placeholder children. Init takes a pooled object from
 * ObjectManager for each placeholder, copies its transform, parents it under a "Temp" object and
 * copies the placeholder's component settings. ReleaseTemp returns those objects to the pool and
 * destroys the arrows, Temp and the goal line. Guide arrows draw on a stage-wide budget held by
 * StageManager, and race mode also gathers tagged children as AI guides. UpdateMaterial picks the
 * road material from the current road info.
 */
using System.Collections.Generic;
using UnityEngine;
using Dreamteck.Splines;

public class Map : MonoBehaviour
{
    public Material line;
    public Material boxbase;
    public Material boxline;

    public int roadMaterialType = 1;

    /// <summary>
    /// Parent for the pooled objects of the current Init; created on demand and destroyed in
    /// ReleaseTemp.
    /// </summary>
    private GameObject tempObject;
    /// <summary>
    /// Every pooled object taken in Init, so that ReleaseTemp can return each one.
    /// </summary>
    private List<GameObject> poolObjects = new List<GameObject>();
    private List<GameObject> guideArrows = new List<GameObject>();

    [SerializeField]
    public GameObject goalLine;
    [SerializeField]
    public GameObject levelJumpPrefab;
    [SerializeField]
    public SplineComputer minimap;

    public List<GameObject> aiGuides = new List<GameObject>();

    /// <summary>
    /// Children that have children are groups walked by ActivateChildObjects; leaf children are
    /// placed directly.
    /// </summary>
    public void Init()
    {
        MakeAIGuide();

        if (tempObject == null)
        {
            tempObject = new GameObject("Temp");
        }

        for (int i = 0; i < transform.childCount; i++)
        {
            var child = transform.GetChild(i);
            if (child.childCount > 0)
            {
                ActivateChildObjects(child);
            }
            else
            {
                // The pool key is the first word of the name, so a placeholder named "BallLR (2)"
                // draws from the "BallLR" pool. When GetObject returns null, the placeholder is
                // skipped.
                var names = child.name.Split(' ');
                var obj = MonoSingleton<ObjectManager>.Instance.GetObject(names[0]);
                if (obj != null)
                {
                    obj.transform.position = child.transform.position;
                    obj.transform.localScale = child.transform.localScale;
                    obj.transform.rotation = child.transform.rotation;
                    obj.transform.SetParent(tempObject.transform);
                    poolObjects.Add(obj);
                    obj.SetActive(true);

                    // At this level, the settings source is chosen by tag, with BallLR as the
                    // fallback. Nested placeholders below are matched by component instead.
                    if (obj.CompareTag("WordLR"))
                    {
                        var wordLR = obj.GetComponent<WordLR>();
                        if (wordLR != null) wordLR.CopyObject(child.GetComponent<WordLR>());
                    }
                    else if (obj.CompareTag("WordObject"))
                    {
                        var wordObj = obj.GetComponent<WordObject>();
                        if (wordObj != null) wordObj.CopyObject(child.GetComponent<WordObject>());
                    }
                    else
                    {
                        var ballLr = obj.GetComponent<BallLR>();
                        if (ballLr != null) ballLr.CopyObject(child.GetComponent<BallLR>());
                    }
                }
            }
        }

        // Temp is parented under the map only after the loop, which keeps a freshly created Temp
        // out of the child scan above.
        tempObject.transform.SetParent(transform);

        UpdateMaterial();
    }

    /// <summary>
    /// Recursive walk: inactive nodes are skipped, nodes tagged "Group" are descended into, and
    /// every other node is replaced by a pooled object, as leaves are in Init.
    /// </summary>
    private void ActivateChildObjects(Transform child)
    {
        for (int i = 0; i < child.childCount; i++)
        {
            var node = child.transform.GetChild(i);
            if (!node.gameObject.activeSelf)
                continue;
            if (node.CompareTag("Group"))
            {
                ActivateChildObjects(node);
            }
            else
            {
                var names = node.name.Split(' ');
                GameObject obj = MonoSingleton<ObjectManager>.Instance.GetObject(names[0]);
                if (obj == null)
                    continue;

                obj.transform.position = node.transform.position;
                obj.transform.localScale = node.transform.localScale;
                obj.transform.rotation = node.transform.rotation;
                obj.transform.SetParent(tempObject.transform);
                poolObjects.Add(obj);
                obj.SetActive(true);

                // Each "Red" object takes one arrow from the shared count until it reaches 0, so
                // only the first red objects placed get arrows. The arrows are instantiated rather
                // than pooled, and ReleaseTemp destroys them.
                if (MonoSingleton<StageManager>.Instance.guideArrowCount > 0)
                {
                    if (obj.CompareTag("Red"))
                    {
                        var go = Instantiate(MonoSingleton<StageManager>.Instance.guideArrow, obj.transform);
                        guideArrows.Add(go);
                        MonoSingleton<StageManager>.Instance.guideArrowCount--;
                    }
                }

                if (obj.GetComponent<WordLR>())
                {
                    obj.GetComponent<WordLR>().CopyObject(node.GetComponent<WordLR>());
                }
                else if (obj.GetComponent<WordObject>())
                {
                    obj.GetComponent<WordObject>().CopyObject(node.GetComponent<WordObject>());
                }
                else if (obj.GetComponent<BallLR>())
                {
                    obj.GetComponent<BallLR>().CopyObject(node.GetComponent<BallLR>());
                }
                else if (obj.GetComponent<Ball>())
                {
                    obj.GetComponent<Ball>().Start();
                }
            }
        }
    }

    /// <summary>
    /// Does nothing if Init has not created Temp. Arrows are destroyed, pooled objects go back to
    /// ObjectManager under their names, and then Temp and the goal line are destroyed.
    /// </summary>
    public void ReleaseTemp()
    {
        if (tempObject == null)
            return;

        for (int i = 0; i < guideArrows.Count; i++)
        {
            var obj = guideArrows[i];
            // The null check skips entries that were already destroyed elsewhere.
            if (obj != null)
            {
                Destroy(obj);
            }
        }
        guideArrows.Clear();

        for(int i=0;i< poolObjects.Count;i++)
        {
            var obj = poolObjects[i];
            if (obj != null)
            {
                MonoSingleton<ObjectManager>.Instance.PushObject(obj.name, obj);
            }
        }
        poolObjects.Clear();

        Destroy(tempObject);
        tempObject = null;

        if (goalLine != null)
        {
            Destroy(goalLine);
            goalLine = null;
        }
    }

    public void UpdateMaterial()
    {
        MeshRenderer renderer = GetComponent<MeshRenderer>();
        if (renderer != null)
        {
            // Types 1 to 5 pick the matching road material from RoadManager's current road info.
            // Any other value, or a missing MeshRenderer, leaves the material as it is.
            switch (roadMaterialType)
            {
                case 1: renderer.material = MonoSingleton<RoadManager>.Instance.curRoadInfo.road1; break;
                case 2: renderer.material = MonoSingleton<RoadManager>.Instance.curRoadInfo.road2; break;
                case 3: renderer.material = MonoSingleton<RoadManager>.Instance.curRoadInfo.road3; break;
                case 4: renderer.material = MonoSingleton<RoadManager>.Instance.curRoadInfo.road4; break;
                case 5: renderer.material = MonoSingleton<RoadManager>.Instance.curRoadInfo.road5; break;
            }
        }
    }

    /// <summary>
    /// Race mode only: rebuilds the list from direct children whose tag is not the default
    /// "Untagged".
    /// </summary>
    public void MakeAIGuide()
    {
        if (GameLogic.gameMode != GameMode.RACE)
            return;

        aiGuides.Clear();

        for (int i = 0; i < transform.childCount; i++)
        {
            var child = transform.GetChild(i);
            if (child.CompareTag("Untagged"))
                continue;
            aiGuides.Add(child.gameObject);
        }
    }

    /// <summary>
    /// Hands this map's minimap spline to the in-game minimap.
    /// </summary>
    public void SetMiniMap()
    {
        MonoSingleton<UI>.Instance.ingame.minimap.SetMiniMap(minimap);
    }
}
