/*
 * Recolors the goal line by copying a material's properties into its renderer's own material
 * instance, leaving the source material untouched. Without a levelLine it does nothing.
 */
using UnityEngine;

public class GoalLine : MonoBehaviour
{
    public GameObject levelLine;

    public void SetMaterial(Material mat)
    {
        if (levelLine == null)
            return;

        MeshRenderer renderer = levelLine.GetComponent<MeshRenderer>();
        renderer.material.CopyPropertiesFromMaterial(mat);
    }
}
