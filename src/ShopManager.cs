/*
 * Builds the product list lazily from the characters that carry a SKU, asking the billing service
 * for each one's details. Purchase and restore results come back through callbacks and go out
 * through the static OnProductPurchased event. A purchase raises the event only when it succeeds
 * and its SKU is in the list. A restore also marks each matching character Available and saves the
 * character list before raising the event for that SKU.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ShopManager : Singleton<ShopManager>
{
    public static event Action<Product> OnProductPurchased;

    private List<Product> products = new List<Product>();

    public Product FindByExternalSKU(string sku)
    {
        // The list loads on the first lookup. If no character has a SKU, it stays empty and every
        // lookup queries again.
        if (products.Count == 0)
        {
            LoadProducts();
        }
        // Gives null when no product has this SKU, and both callbacks below check for that.
        return products.Find(p => p.externalPrice.sku == sku);
    }

    public void Purchase(Product product)
    {
        BillingService.Purchase(product.externalPrice.sku, OnPurchaseFinished);
    }

    public void RestorePurchase()
    {
        BillingService.Restore(OnRestoreFinished);
    }

    private void LoadProducts()
    {
        products.Clear();
        List<CharacterConfig> characters = CharactersConfig.Instance.characters;
        for (int i = 0; i < characters.Count; i++)
        {
            if (string.IsNullOrEmpty(characters[i].sku))
            {
                continue;
            }
            BillingService.ProductInfo info = BillingService.QueryProduct(characters[i].sku);
            // The product uses the SKU, price and currency that the billing service reports, not
            // values from the character config.
            products.Add(new Product(info.Sku, info.Price, info.Currency));
        }
    }

    private void OnPurchaseFinished(string sku, bool success)
    {
        if (!success)
        {
            Debug.Log("Purchase not completed: " + sku);
            return;
        }

        Product product = FindByExternalSKU(sku);
        if (product != null && OnProductPurchased != null)
        {
            OnProductPurchased(product);
        }
    }

    private void OnRestoreFinished(List<string> skus)
    {
        for (int i = 0; i < skus.Count; i++)
        {
            CharacterConfig characterConfig = CharactersConfig.Instance.characters.Find(p => p.sku == skus[i]);
            // Only a change of state saves, so a character that was already Available writes
            // nothing, yet the event below is still raised for its SKU.
            if (characterConfig != null && characterConfig.state != CharacterAvailability.Available)
            {
                characterConfig.state = CharacterAvailability.Available;
                CharactersConfig.Instance.SaveCharactersInList();
            }

            Product product = FindByExternalSKU(skus[i]);
            if (product != null && OnProductPurchased != null)
            {
                OnProductPurchased(product);
            }
        }
    }
}
