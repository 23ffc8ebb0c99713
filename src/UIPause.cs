/*
 * Activates the pause panel and sets the main camera's GrayScale amount to 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPause : MonoBehaviour
{
	public void Show()
	{
		gameObject.SetActive (true);
		Camera.main.GetComponent<GrayScale> ().ScaleAmount = 1f;
	}
}
