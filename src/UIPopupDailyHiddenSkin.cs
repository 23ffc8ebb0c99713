/*
 * Reveals the daily hidden skins. Slot i stands for day i+1: the slot for currentDay fades its
 * icon in with a spark, earlier slots show their icon at full opacity, and later slots are left as
 * they are. Both revealed kinds color their day label. For example, with currentDay 3, slot 2
 * animates and slots 0 and 1 appear at once.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIPopupDailyHiddenSkin : MsgBox
{
	public Image[] skin;
	public Text[] day;

	public void Show(int currentDay)
	{
		Color greenColor;
		ColorUtility.TryParseHtmlString ("#FB1BA7FF", out greenColor);

		for (int i = 0; i < skin.Length; i++) 
		{
			int idx = MonoSingleton<SkinManager>.Instance.GetHiddenList () [i];
			dcUtil.Log (idx);
			SkinInfo info = MonoSingleton<SkinManager>.Instance.GetSkinInfo (idx);
			// A slot whose hidden-list skin has no info is skipped entirely, including its day
			// color.
			if (info == null)
				continue;

			if (i + 1 == currentDay) 
			{
				Transform tr = skin [i].transform.Find ("Image");
				if (tr != null) 
				{
					Color tmpColor = tr.GetComponent<Image> ().color;
					// Alpha is zeroed first so the fade goes from invisible to 1 over 0.5 s; it
					// starts after a 0.5 s wait, when a spark is spawned under the icon and
					// destroyed after 1 s.
					tmpColor.a = 0;
					tr.GetComponent<Image> ().color = tmpColor;
					
					tr.GetComponent<Image> ().sprite = info.icon;

					DOTween.Sequence ().AppendInterval (0.5f).AppendCallback (
						() => 
						{
							GameObject obj = Instantiate (Player.Instance.fxSpark, tr.transform);
							Destroy (obj, 1.0f);
						}).Append (tr.GetComponent<Image> ().DOFade (1f, 0.5f));
				}

				day[i].color = greenColor;
			}	
			else if (i < currentDay) 
			{
				Transform tr = skin [i].transform.Find ("Image");
				if (tr != null) 
				{
					tr.GetComponent<Image> ().sprite = info.icon;	

					Color tmpColor = tr.GetComponent<Image> ().color;
					tmpColor.a = 1;
					tr.GetComponent<Image> ().color = tmpColor;
				}		

				day[i].color = greenColor;
			}
		}

		Show ();
	}
}
