/*
 * Shop popup that opens through the base Show and then fills five price labels with localized
 * store prices. prices needs at least five entries: no-ads, revive life, then the three gem packs.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIShopPopup : MsgBox
{
    public Text[] prices;

    public void ShowShop()
    {
        Show();

        prices[0].text = VoodooSauce.GetLocalizedProductPrice("com.evtator.colorroad.remove_ads" );
        prices[1].text = VoodooSauce.GetLocalizedProductPrice("com.evtator.colorroad.buy_revive_life" );
        prices[2].text = VoodooSauce.GetLocalizedProductPrice("com.evtator.colorroad.gem1" );
        prices[3].text = VoodooSauce.GetLocalizedProductPrice("com.evtator.colorroad.gem2" );
        prices[4].text = VoodooSauce.GetLocalizedProductPrice("com.evtator.colorroad.gem3" );
    }
}
