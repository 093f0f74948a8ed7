/*
 * Sells the current try character: it shows the character's model, name and store price, starts a
 * store purchase on request, and unlocks the character when the matching purchase completes.
 * Enabling the tile builds the model, subscribes to the shop's purchase event and stops the try
 * controller's periodic purchase signal. Disabling reverses both, so the purchase handler runs
 * only while the tile is active. Prices come from the shop product whose external SKU equals the
 * character config's sku.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;

public class TileComponentCharSell : TileComponentBase
{
    #region UNITY_VARIABLE

    [SerializeField]
    private UILabel characterNameLabel;

    [SerializeField]
    private UILabel priceCharacterLabel;

    [SerializeField]
    private GameObject characterRoot;    

	public AnaliticsEventTrigger characterPurchaseAnaliticsTrigger;

    #endregion

    #region PRIVATE_VARIABLE

    private GameObject characterObject;

    private CharacterConfig currentCharacterConfig;

    /// <summary>
    /// Maps a currency code to the symbol placed before the price. Codes not listed are printed as
    /// the code itself.
    /// </summary>
    private readonly Dictionary<string, string> currency = new Dictionary<string, string>()
    {
        {"USD", "$" },
        {"JPY", "¥" },
        {"EUR", "€" },
        {"GBP", "£" },
        {"UAH", "₴" }
    };
        
    #endregion    

    #region UNITY_FUNCTION

    private void OnEnable()
    {
        // Instantiate selected character as child.
        InstantiateCharacter(Singleton<TryCharacterController>.Instance.GetCurrentTryCharacter());

        // Subscribe on success purchase event.
        ShopManager.OnProductPurchased += ShopManagerOnOnProductPurchased;

        // Stop sending periodic signal about try character view.
        Singleton<TryCharacterController>.Instance.DisableEventPurchase();
    }
    
    private void OnDisable()
    {
        // Unsubscribe from success purchase event.
        ShopManager.OnProductPurchased -= ShopManagerOnOnProductPurchased;
        
        // Start sending periodic signal about try character view.
        Singleton<TryCharacterController>.Instance.ActivateEventPurchase();
    }

    #endregion        

    #region PRIVATE_FUNCTION

    /// <summary>
    /// Keeps one model instance per config. A new one is loaded from Resources via
    /// characterConfig.path only when none exists or the config differs. The name and price labels
    /// are refreshed on every call.
    /// </summary>
    private void InstantiateCharacter(CharacterConfig characterConfig)
    {
        // Rebuild the character instance only if it changed.
        if ((characterObject == null) || (currentCharacterConfig != characterConfig))
        {
            // Remove old character instance.
            if (characterObject != null)
            {
                Destroy(characterObject);
            }

            // Instantiate new character instance.
            characterObject = NGUITools.AddChild(characterRoot, Resources.Load(characterConfig.path, typeof(GameObject)) as GameObject);
            characterObject.transform.localScale = Vector3.one;
            characterObject.transform.localPosition = Vector3.zero;
            // Switches the first child Renderer's material to the Unlit/Texture shader. Reading
            // .material gives this instance its own material copy, so the shared material is left
            // unchanged.
            characterObject.GetComponentInChildren<Renderer>().material.shader = Shader.Find("Unlit/Texture");
        }

        // Update this object UI
        currentCharacterConfig = characterConfig;
        characterNameLabel.text = currentCharacterConfig.name;
        UpdatePriceLabel(characterConfig);
    }

    /// <summary>
    /// Builds the price text from the product's currency code and externalPrice.quantity. Example:
    /// USD with quantity 5 gives "$5". An unlisted code XYZ gives "XYZ5". An empty code makes the
    /// label show the quantity alone.
    /// </summary>
    private void UpdatePriceLabel(CharacterConfig charactertConfig)
    {
        StringBuilder priceCharacterData = new StringBuilder();

        Product currentCharacterProduct = GetProductByCurrentCharacterConfig(charactertConfig);

        if (string.IsNullOrEmpty(currentCharacterProduct.price_currency))
        {
            priceCharacterLabel.text = Localization.Get("const_no_price");            
            priceCharacterLabel.text = currentCharacterProduct.externalPrice.quantity.ToString();
        }
        else
        {
            if (currency.ContainsKey(currentCharacterProduct.price_currency))
            {
                priceCharacterData.AppendFormat("{0}{1}", currency[currentCharacterProduct.price_currency], currentCharacterProduct.externalPrice.quantity);
            }
            else
            {
                priceCharacterData.AppendFormat("{0}{1}", currentCharacterProduct.price_currency, currentCharacterProduct.externalPrice.quantity);
            }

            priceCharacterLabel.text = priceCharacterData.ToString();
        }
    }

    /// <summary>
    /// Looks the product up by the config's sku and throws when the shop has none. The price update
    /// and the purchase path therefore stop with an exception rather than carrying on with null.
    /// </summary>
    private Product GetProductByCurrentCharacterConfig(CharacterConfig charactertConfig)
    {
        Product currentCharacterProduct = ShopManager.Instance.FindByExternalSKU(charactertConfig.sku);
        if (currentCharacterProduct == null)
            throw new System.Exception("Product not found.");
        return currentCharacterProduct;
    }

    #endregion

    #region CALLBACK_UI

    /// <summary>
    /// Button callback: fires the purchase analytics event first, then asks the shop to buy the
    /// product for the character shown now.
    /// </summary>
    public void OnPurchaseCharacter()
    {
		// Send anaitic event, buy character in try view.
		characterPurchaseAnaliticsTrigger.TriggerEvent();

        Product currentCharacterProduct = GetProductByCurrentCharacterConfig(currentCharacterConfig);

        if (currentCharacterProduct == null)
            throw new System.Exception("Product not found.");

        ShopManager.Instance.Purchase(currentCharacterProduct);                
    }

    private void TestPurchase()
    {
        ShopManagerOnOnProductPurchased(GetProductByCurrentCharacterConfig(currentCharacterConfig));
    }

    /// <summary>
    /// Runs for every completed purchase while the tile is enabled. Only a purchase whose SKU
    /// equals the shown character's, made while that try character is not already bought, unlocks
    /// it; other products are ignored.
    /// </summary>
    private void ShopManagerOnOnProductPurchased(Product product)
    {
        CharacterConfig charatcerConfig = CharactersConfig.Instance.characters.Find(p=>p.sku == product.externalPrice.sku);

        if ((currentCharacterConfig.sku == product.externalPrice.sku) && 
            (!Singleton<TryCharacterController>.Instance.IsCurrentCharacterAllreadyBy()))
        {
            if(charatcerConfig == null)
                throw new System.Exception("Character not found.");

            // Mark the character available and persist the list. Then reset the stored
            // previous-character key to -1, switch the current character and save PlayerPrefs.
            charatcerConfig.state = CharacterAvailability.Available;
            CharactersConfig.Instance.SaveCharactersInList();
            PlayerPrefs.SetInt("PreviousCurrentCharacter", -1);
            CharacterController.Instance.CurrentCharacter = currentCharacterConfig.id;
            PlayerPrefs.Save();
            // Award the try-character bonus coins, tell the try controller the character was
            // bought, then open the character selection view.
            CoinsController.Instance.WinCoins(Singleton<TryCharacterController>.Instance.tryCharacterBonusCurrency);
            Singleton<TryCharacterController>.Instance.BuyCharacter();
            ViewManager.Instance.ShowSelectCharacterView(true);
        }
    }

    #endregion
}
