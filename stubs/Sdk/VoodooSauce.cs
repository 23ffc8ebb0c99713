// Stand-in for the ads, store, A/B cohort and GDPR SDK. It is not a store and shows no ads: it prints what
// would be shown, the interstitial calls straight back, and the rewarded video is available and watched
// as the settings VOODOO_REWARDED_AVAILABLE and VOODOO_REWARDED_WATCHED say (1 by default). The store
// answers unpaid: every purchase fails with PurchasingUnavailable, restore restores nothing, prices are
// unknown (blank), and premium stays off until EnablePremium is called. The cohort comes from
// VOODOO_COHORT (none by default) and GDPR from VOODOO_GDPR (1 applies; not by default).
using System;
using UnityEngine.Purchasing;

public static class VoodooSauce
{
    static IPurchaseDelegate purchaseDelegate;
    static bool premium;

    internal static void ResetState()
    {
        purchaseDelegate = null;
        premium = false;
    }

    static bool Setting(string name, bool byDefault)
    {
        string v = Environment.GetEnvironmentVariable(name);
        return string.IsNullOrEmpty(v) ? byDefault : v == "1";
    }

    public static void ShowBanner() { Console.WriteLine("[ads] banner shown"); }

    public static void HideBanner() { Console.WriteLine("[ads] banner hidden"); }

    public static void ShowInterstitial(Action onComplete)
    {
        Console.WriteLine("[ads] interstitial");
        onComplete();
    }

    public static void ShowCrossPromo() { Console.WriteLine("[ads] cross promo shown"); }

    public static void HideCrossPromo() { Console.WriteLine("[ads] cross promo hidden"); }

    public static bool IsRewardedVideoAvailable() { return Setting("VOODOO_REWARDED_AVAILABLE", true); }

    public static void ShowRewardedVideo(Action<bool> onComplete)
    {
        bool watched = Setting("VOODOO_REWARDED_WATCHED", true);
        Console.WriteLine("[ads] rewarded video " + (watched ? "watched" : "skipped"));
        onComplete(watched);
    }

    public static void OnGameStarted() { Console.WriteLine("[sdk] game started"); }

    public static void OnGameFinished(float score) { Console.WriteLine("[sdk] game finished " + score); }

    public static void RegisterPurchaseDelegate(IPurchaseDelegate d) { purchaseDelegate = d; }

    public static void Purchase(string productId)
    {
        Console.WriteLine("[store] purchase " + productId + ": unpaid");
        purchaseDelegate?.OnPurchaseFailure(productId, PurchaseFailureReason.PurchasingUnavailable);
    }

    public static void RestorePurchases() { Console.WriteLine("[store] restore: nothing to restore"); }

    public static bool IsPremium() { return premium; }

    public static void EnablePremium() { premium = true; }

    public static string GetLocalizedProductPrice(string productId) { return string.Empty; }

    public static string GetPlayerCohort() { return Environment.GetEnvironmentVariable("VOODOO_COHORT") ?? string.Empty; }

    public static bool IsGdprApplicable() { return Setting("VOODOO_GDPR", false); }

    public static void ShowGDPRSettings(Action onShown)
    {
        Console.WriteLine("[gdpr] privacy settings shown");
        onShown();
    }
}

/// <summary>The SDK's store callbacks, which the game implements.</summary>
public interface IPurchaseDelegate
{
    void OnInitializeSuccess();
    void OnInitializeFailure(InitializationFailureReason reason);
    void OnPurchaseComplete(string productId);
    void OnPurchaseFailure(string productId, PurchaseFailureReason reason);
}
