/*
 * Receives store callbacks after registering itself with the VoodooSauce SDK in Awake, and routes
 * each completed product. Removing ads enables premium once and hides the banner and cross-promo.
 * A revive-life purchase goes to the end state, and gem packs go to the ready screen. Any other
 * product ID is only logged.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class IAPPurchase : MonoBehaviour, IPurchaseDelegate
{
    public const string productId1 = "com.evtator.colorroad.remove_ads";
    public const string productId2 = "com.evtator.colorroad.buy_revive_life";

    public const string gem1 = "com.evtator.colorroad.gem1";
    public const string gem2 = "com.evtator.colorroad.gem2";
    public const string gem3 = "com.evtator.colorroad.gem3";

    void Awake()
    {
        VoodooSauce.RegisterPurchaseDelegate(this);
    }

    public void OnInitializeSuccess()
    {
        dcUtil.Log("IAPPurchase.OnInitializeSuccess");
    }

    public void OnInitializeFailure(InitializationFailureReason reason)
    {
        dcUtil.Log(reason.ToString());
    }

    public void OnPurchaseComplete(string productId)
    {
        dcUtil.Log(productId);
        if (productId == productId1)
        {
            // Skipped when premium is already on, so a repeated completion shows no second notice.
            if (!VoodooSauce.IsPremium())
            {
                VoodooSauce.EnablePremium();
                VoodooSauce.HideBanner();
                VoodooSauce.HideCrossPromo();
                // The UI update is skipped when no UI instance exists.
                if (MonoSingleton<UI>.Instance != null)
                {
                    MonoSingleton<UI>.Instance.ready.CheckPremium();
                    MonoSingleton<UI>.Instance.noticePopup.Show("Success to remove Ads!");
                }
            }
        }
        else if (productId == productId2)
        {
            MonoSingleton<GameController>.Instance.gamestateEnd.OnBuyReviveLifeSuccess();
        }
        else if (productId == gem1 || productId == gem2 || productId == gem3)
        {
            MonoSingleton<UI>.Instance.ready.OnSuccessBuyGem(productId);
        }
    }

    public void OnPurchaseFailure(string productId, PurchaseFailureReason reason)
    {
        dcUtil.Log("OnPurchaseFailure = " + productId);
        dcUtil.Log(reason.ToString());

        // A duplicate transaction is handled as a completion, granting the product through
        // OnPurchaseComplete. Other failures are shown in a notice when the UI exists.
        if (reason == PurchaseFailureReason.DuplicateTransaction)
        {
            OnPurchaseComplete(productId);
        }
        else if (MonoSingleton<UI>.Instance != null)
        {
            MonoSingleton<UI>.Instance.noticePopup.Show(reason.ToString());
        }
    }


}
