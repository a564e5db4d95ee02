// Stand-in for Stan's Assets Android Native billing (plug-in absent here): connects, lists no purchase, answers every purchase unpaid.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class SA_Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    static T s_Instance;

    public static T Instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(T)) as T;
                if (s_Instance == null)
                {
                    var go = new GameObject(typeof(T).Name);
                    DontDestroyOnLoad(go);
                    s_Instance = go.AddComponent<T>();
                }
            }
            return s_Instance;
        }
    }
}

public class BillingResult
{
    public BillingResult(int response, string message)
    {
        this.response = response;
        this.message = message;
    }

    public int response { get; private set; }
    public string message { get; private set; }

    public bool isSuccess
    {
        get { return response == 0; }
    }
}

public class GooglePurchaseTemplate
{
    public string SKU;
}

public class AndroidInventory
{
    readonly List<GooglePurchaseTemplate> purchases = new List<GooglePurchaseTemplate>();

    public List<GooglePurchaseTemplate> Purchases
    {
        get { return purchases; }
    }
}

public class AndroidInAppPurchaseManager : SA_Singleton<AndroidInAppPurchaseManager>
{
    const int ResultOk = 0;
    const int ResultError = 6;

    readonly List<string> owned = new List<string>();
    readonly AndroidInventory inventory = new AndroidInventory();

    public static event Action<BillingResult> ActionBillingSetupFinished;
    public static event Action<BillingResult> ActionProductPurchased;
    public static event Action<BillingResult> ActionRetrieveProducsFinished;

    public AndroidInventory Inventory
    {
        get { return inventory; }
    }

    public void AddOwnedProductForTest(string sku)
    {
        if (!owned.Contains(sku))
        {
            owned.Add(sku);
        }
    }

    public void LoadStore()
    {
        // Setup reports success at once, inside this call, with no store connection; Android
        // Native answers only after it has connected to Google Play.
        Raise(ActionBillingSetupFinished, new BillingResult(ResultOk, "Setup successful."));
    }

    public void RetrieveProducDetails()
    {
        inventory.Purchases.Clear();
        foreach (string sku in owned)
        {
            inventory.Purchases.Add(new GooglePurchaseTemplate { SKU = sku });
        }
        Raise(ActionRetrieveProducsFinished, new BillingResult(ResultOk, "Inventory refresh done."));
    }

    public void Purchase(string SKU)
    {
        Debug.Log("Billing: purchase of " + SKU + " not paid");
        // Every purchase fails here with no store dialog; Android Native opens Google Play's
        // purchase flow.
        Raise(ActionProductPurchased, new BillingResult(ResultError, "Purchase of " + SKU + " was not paid."));
    }

    static void Raise(Action<BillingResult> handler, BillingResult result)
    {
        if (handler != null)
        {
            handler(result);
        }
    }
}
