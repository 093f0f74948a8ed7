// Stand-in for the store's in-app billing service (headless: answers unpaid; only a test may make it pay).
using System;
using System.Collections.Generic;

public static class BillingService
{
    public class ProductInfo
    {
        public string Sku;
        public decimal Price;
        public string Currency;
    }

    /// <summary>Set only by tests: purchases then succeed. Off, a purchase never succeeds.</summary>
    public static bool PaysForTests { get; set; }

    public static decimal Price = 0.99m;

    public static string Currency = "USD";

    /// <summary>Every sku asked to be bought, in order.</summary>
    public static readonly List<string> PurchaseRequests = new List<string>();

    /// <summary>Skus bought and paid (only ever filled while PaysForTests is on).</summary>
    public static readonly List<string> Owned = new List<string>();

    public static ProductInfo QueryProduct(string sku)
    {
        return new ProductInfo { Sku = sku, Price = Price, Currency = Currency };
    }

    public static void Purchase(string sku, Action<string, bool> finished)
    {
        PurchaseRequests.Add(sku);
        bool paid = PaysForTests;
        if (paid && !Owned.Contains(sku))
        {
            Owned.Add(sku);
        }
        Console.WriteLine("[billing] purchase " + sku + ": " + (paid ? "paid" : "not paid"));
        finished(sku, paid);
    }

    public static void Restore(Action<List<string>> finished)
    {
        Console.WriteLine("[billing] restore: " + Owned.Count + " found");
        finished(new List<string>(Owned));
    }
}
