// Stand-in for the app store's billing behind PluginInterface.BillingInstance. Every purchase
// answers unpaid; only a test's own call to SetPaid marks a product as paid, and only then does a
// purchase run its onPurchase and record that a purchase was made (GameData.MadeAnIAP). Restoring
// hands back the game's products the store holds as paid, through their onPurchase.
using System;
using System.Collections.Generic;
using System.Linq;

public class StoreService : PluginInterface.AVBillingInterface
{
    private readonly HashSet<string> paid = new HashSet<string>();

    public void Create() => Console.WriteLine("[billing] store connected");

    public void RequestPurchase(PluginInterface.AVIAP iap)
    {
        if (iap == null || !paid.Contains(iap.androidSKU))
        {
            Console.WriteLine("[billing] purchase of " + iap?.displayName + ": not paid");
            return;
        }
        Console.WriteLine("[billing] purchase of " + iap.displayName + ": paid");
        UnityEngine.PlayerPrefs.SetInt("AVMadePurchase", 1);
        iap.onPurchase?.Invoke();
    }

    public void RestorePurchases()
    {
        List<PluginInterface.AVIAP> restored = PluginInterface.products.Where(p => paid.Contains(p.androidSKU)).ToList();
        if (restored.Count == 0) Console.WriteLine("[billing] restore purchases: nothing to restore");
        foreach (PluginInterface.AVIAP iap in restored)
        {
            Console.WriteLine("[billing] restored " + iap.displayName);
            iap.onPurchase?.Invoke();
        }
    }

    /// For tests only: the store will answer paid for this product.
    public void SetPaid(PluginInterface.AVIAP iap) => paid.Add(iap.androidSKU);
}
