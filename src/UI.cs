using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

#if UNITY_IOS
using UnityEngine.SocialPlatforms.GameCenter;
#endif

//  UI.Instance로 어디서든 참조 가능
public class UI : MonoSingleton<UI>
{	
	public UIReady		ready;
	public UIInGame		ingame;
	public UIEnd		end;
	public UITutorial	tutorial;
	public UIPause		pause;

	public UISkin		skin;

	public UIRoad		road;
	public UITail		tail;

	public UIChallenge		challenge;
	public UIChallengeReady	challengeReady;
	public UIChallengeComplete challengeComplete;
	public UIChallengeFail		challengeFail;

	public UIFade		fade;
	public MsgBox		noticePopup;		// 서버공지사항

	public MsgBox msgPopup;
	public UISkinConditionPopup skinPopup;
	public UISkinConditionPopup buySkinPopup;
    public UIPopupChallengeStart challengeStartPopup;
    public MsgBox ratePopup;
	public UISkinConditionPopup skinAlarmPopup;
	public UISkinConditionPopup skinAlarmPopupTest;
	public UIPopupBuyHeart buyHeartPopup;
	public UIPopupDailyHiddenSkin dailyHiddenSkinPopup;
    public UIPopupTryChallenges tryChallengePopup;
    public UIShopPopup shopPopup;
}
