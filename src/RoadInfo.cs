/*
 * Holds one road's icon sprite and five road materials, assigned in the inspector.
 */
using UnityEngine;

public class RoadInfo : MonoBehaviour
{
    public Sprite icon;

    public Material road1;
    public Material road2;
    public Material road3;
    public Material road4;
    public Material road5;
}
