using UnityEngine;
using UnityEngine.UI;

namespace dc
{
    /// <summary>
    /// Base of the scrolling lists. MakeList puts one copy of nodePrefab a entry under content, for
    /// ids 1..count, and hands each new node to OnInstantiateNode.
    /// </summary>
    public class UIList : MonoBehaviour
    {
        public ScrollRect scrollRect;
        public GameObject content;
        public GameObject nodePrefab;

        public void MakeList(int count)
        {
            // Show calls this every time the screen opens, so only the missing nodes are made.
            for (int i = content.transform.childCount + 1; i <= count; i++)
            {
                GameObject node = Instantiate(nodePrefab, content.transform);
                // Named by id, so each entry can be told apart (skinButton3 is skin 3).
                node.name = nodePrefab.name + i;
                OnInstantiateNode(i, node);
            }
        }

        public virtual void OnInstantiateNode(int index, GameObject node)
        {
        }
    }
}
