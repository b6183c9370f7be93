// Stand-in for the store billing service: prices from its product table; a purchase is unpaid unless a test sets paymentAccepted.
using System;
using System.Collections.Generic;
using System.Globalization;
using GooglePlay;

/// <summary>
/// The game names products by their enum names; the store knows them by store ids
/// ("&lt;platform&gt;.&lt;name in lower case&gt;"). A bought product stays owned until consumed, so
/// buying it again without autoConsume fails with "ItemAlreadyOwned".
/// </summary>
public class Microtransactions
{
    public class ProductDataResult
    {
        public bool success;
        public IEnumerable<ProductData> result;
    }

    public class BuyProductResult
    {
        public bool success;
        public string error;
    }

    /// <summary>Store catalogue: product name to price in dollars.</summary>
    static readonly Dictionary<string, decimal> productTable = new Dictionary<string, decimal>
    {
        { "UnlockPack2", 1.99m }, { "SmallCoinPack", 0.99m }, { "MediumCoinPack", 2.99m }, { "LargeCoinPack", 4.99m },
        { "RemoveAds", 2.99m }, { "FreeCheckpoints", 1.99m }, { "UnlockPack3", 1.99m }, { "PremiumPack", 4.99m },
        { "Amigo", 0.99m }, { "Beat", 0.99m }, { "Cap", 0.99m }, { "Cool", 0.99m }, { "Cyclops", 0.99m }, { "Dana", 0.99m },
        { "DarkBoy", 0.99m }, { "Devil", 0.99m }, { "Elvis", 0.99m }, { "Global", 0.99m }, { "Kitt", 0.99m }, { "Magic", 0.99m },
        { "Marilyn", 0.99m }, { "Minion", 0.99m }, { "Nachos", 0.99m }, { "Octogon", 0.99m }, { "Octopus", 0.99m }, { "Peach", 0.99m },
        { "Saturn", 0.99m }, { "Smurf", 0.99m }, { "Sponge", 0.99m }, { "Star", 0.99m }, { "T1000", 0.99m }, { "Zoe", 0.99m },
        { "Droid", 0.99m }, { "Thunderbolt", 0.99m }, { "Sweet", 0.99m }, { "Cat", 0.99m }, { "LittleGirl", 0.99m }, { "Panda", 0.99m },
        { "Owl", 0.99m }, { "Ett", 0.99m }, { "Fox", 0.99m }, { "Rob0", 0.99m }, { "Copter", 0.99m }, { "Frog", 0.99m },
        { "Blobcar", 0.99m }, { "Rgb", 0.99m }, { "Hero", 0.99m },
    };

    /// <summary>The player's answer to the payment sheet; false (unpaid) unless a test sets it.</summary>
    public bool paymentAccepted = false;

    /// <summary>Product names bought and not consumed.</summary>
    public readonly HashSet<string> Owned = new HashSet<string>();

    readonly string storePrefix;

    public Microtransactions(string platform)
    {
        storePrefix = platform.ToLowerInvariant() + ".";
    }

    /// <summary>Answers with the known products among productNames; unknown names are left out.</summary>
    public void RequestProductData(string[] productNames, Action<ProductDataResult> result)
    {
        List<ProductData> products = new List<ProductData>();
        foreach (string name in productNames)
        {
            if (productTable.TryGetValue(name, out decimal price))
            {
                products.Add(new ProductData { ProductId = storePrefix + name.ToLowerInvariant(), FormattedPrice = "$" + price.ToString("0.00", CultureInfo.InvariantCulture) });
            }
        }
        Console.WriteLine("[Billing] " + products.Count + " of " + productNames.Length + " products priced");
        result(new ProductDataResult { success = true, result = products });
    }

    /// <summary>Store id back to the product name, or null for an id not in the table.</summary>
    public string GetProductName(string storeProductId)
    {
        foreach (string name in productTable.Keys)
        {
            if (storePrefix + name.ToLowerInvariant() == storeProductId)
            {
                return name;
            }
        }
        return null;
    }

    public void BuyProduct(string productName, Action<BuyProductResult> result)
    {
        BuyProduct(productName, false, result);
    }

    public void BuyProduct(string productName, bool autoConsume, Action<BuyProductResult> result)
    {
        string error = null;
        if (!productTable.ContainsKey(productName))
        {
            error = "ItemUnavailable";
        }
        else if (Owned.Contains(productName))
        {
            error = "ItemAlreadyOwned";
        }
        else if (!paymentAccepted)
        {
            error = "PaymentDeclined";
        }
        else if (!autoConsume)
        {
            Owned.Add(productName);
        }
        Console.WriteLine("[Billing] buy " + productName + ": " + (error ?? "paid"));
        result(new BuyProductResult { success = error == null, error = error });
    }
}
