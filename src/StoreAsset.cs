/*
 * Describes the catalog for the Soomla store: a single-use 10k coin pack and a lifetime no-ads
 * good. Each is bought through the platform market under the same item id as its constant. The
 * catalog declares no currencies, currency packs or categories.
 */
using UnityEngine;
using Soomla.Store;

public class StoreAsset : IStoreAssets
{
    public const string NO_ADS = "no_ads";
    public static VirtualGood COIN_PACK = new SingleUseVG
            ("10K Coin Pack", "10.000 coin package", "10k_coin_pack",
            new PurchaseWithMarket("10k_coin_pack", 1.36)); 

    public static VirtualGood NO_ADS_LTVG = new LifetimeVG("No Ads", 
            "No More Ads!", "no_ads", 
            new PurchaseWithMarket("no_ads", 0.99));
    public const string TENK_COIN_PACK = "10k_coin_pack";

    /** IStoreAssets Implementation **/

    public int GetVersion() {
        return 5;
    }

    public VirtualCurrency[] GetCurrencies() { 
        return new VirtualCurrency[]{};
    }

    public VirtualGood[] GetGoods() { 
        return new VirtualGood[]{  COIN_PACK, NO_ADS_LTVG };
    }

    public VirtualCurrencyPack[] GetCurrencyPacks() { 
        return new VirtualCurrencyPack[]{};
    }

    public  VirtualCategory[] GetCategories() { 
        return new VirtualCategory[]{};
    }
}
