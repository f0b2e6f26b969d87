// Stand-in for Stan's Assets Android billing (AndroidInAppPurchaseManager and its templates): answers unpaid.
using System;
using System.Collections.Generic;
using UnityEngine;

public class AndroidInAppPurchaseManager : SA.Common.Pattern.Singleton<AndroidInAppPurchaseManager>
{
    public static event Action<BillingResult> ActionBillingSetupFinished, ActionProductPurchased,
        ActionProductConsumed, ActionRetrieveProducsFinished;

    static AndroidInAppPurchaseManager()
    {
        Engine.Resetting += () =>
            ActionBillingSetupFinished = ActionProductPurchased = ActionProductConsumed = ActionRetrieveProducsFinished = null;
    }

    public static AndroidInAppPurchaseManager Client => Instance;

    public readonly GoogleInventory Inventory = new GoogleInventory();

    /// <summary>
    /// The key is ignored and setup succeeds on the next frame; the plug-in passes the key to
    /// Google Play billing.
    /// </summary>
    public void LoadStore(string key)
    {
        Debug.Log("[Billing] LoadStore");
        NextFrame.Call(() => ActionBillingSetupFinished?.Invoke(new BillingResult(true, "Setup successful")));
    }

    public void RetrieveProducDetails()
    {
        Debug.Log("[Billing] RetrieveProducDetails");
        NextFrame.Call(() => ActionRetrieveProducsFinished?.Invoke(new BillingResult(true, "Products retrieved")));
    }

    /// <summary>
    /// Every purchase fails as a user cancel on the next frame, with no purchase flow shown.
    /// </summary>
    public void Purchase(string sku)
    {
        Debug.Log("[Billing] Purchase " + sku + " (unpaid: fails)");
        NextFrame.Call(() => ActionProductPurchased?.Invoke(new BillingResult(false, "User canceled", null, 1)));
    }

    public void Consume(string sku)
    {
        Debug.Log("[Billing] Consume " + sku);
        NextFrame.Call(() => ActionProductConsumed?.Invoke(new BillingResult(false, "Item not owned", null, 8)));
    }
}

public class GoogleInventory
{
    public List<GoogleProductTemplate> Products => AndroidNativeSettings.Instance.InAppProducts;
    /// <summary>
    /// Always false, since no purchase here ever succeeds.
    /// </summary>
    public bool IsProductPurchased(string sku) => false;
}

public class BillingResult
{
    public BillingResult(bool ok, string msg, GooglePurchaseTemplate p = null, int code = 0)
    {
        isSuccess = ok; message = msg; purchase = p; response = code;
    }
    public bool isSuccess { get; }
    public string message { get; }
    public int response { get; }
    public GooglePurchaseTemplate purchase { get; }
    public GooglePurchaseTemplate Purchase => purchase;
}

public class GooglePurchaseTemplate
{
    public string SKU, OrderId, Signature, OriginalJson;
}

public class GoogleProductTemplate
{
    public string SKU, Title;
    public float Price;
}

public class AndroidNativeSettings : SA.Common.Pattern.Singleton<AndroidNativeSettings>
{
    public string base64EncodedPublicKey = "TEST_PUBLIC_KEY";
    public List<GoogleProductTemplate> InAppProducts = new List<GoogleProductTemplate>
    {
        new GoogleProductTemplate { SKU = "playroom_magatama_5", Title = "Magatama x5", Price = 120 },
        new GoogleProductTemplate { SKU = "playroom_magatama_11", Title = "Magatama x11", Price = 240 },
        new GoogleProductTemplate { SKU = "playroom_magatama_18", Title = "Magatama x18", Price = 360 },
        new GoogleProductTemplate { SKU = "playroom_magatama_28", Title = "Magatama x28", Price = 600 },
        new GoogleProductTemplate { SKU = "playroom_magatama_40", Title = "Magatama x40", Price = 840 },
        new GoogleProductTemplate { SKU = "playroom_not_ad", Title = "Remove ads", Price = 360 },
    };
}
