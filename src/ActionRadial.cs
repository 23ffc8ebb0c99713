using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Radial countdown: the image empties over duration seconds and then the action runs once. It
/// counts only while the object is active, so a closed screen stops it.
/// </summary>
public class ActionRadial : MonoBehaviour
{
    public Image radial;
    public float duration = 5f;

    Action action;
    float remain;

    public void Begin(Action action)
    {
        this.action = action;
        remain = duration;
        radial.fillAmount = 1f;
    }

    void Update()
    {
        if (action == null)
            return;

        remain -= Time.deltaTime;
        radial.fillAmount = Mathf.Max(remain, 0f) / duration;

        if (remain <= 0f)
        {
            Action done = action;
            action = null;
            done();
        }
    }
}
