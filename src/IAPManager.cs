/*
 * Connects the game to Unity IAP. Initialize loads the product list from the IAPInfo asset and
 * registers every product with a ConfigurationBuilder. Unity then calls OnInitialized, which
 * stores the controller and passes price strings to onStoreInitialize. BuyProduct records the
 * requested ID and starts the purchase. ProcessPurchase calls onPurchaseSuccess when the delivered
 * product matches that ID, and OnPurchaseFailed clears the callback, so a caller has to assign
 * onPurchaseSuccess again before each purchase.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using System;
using System.Text;

public class IAPManager : MonoBehaviour, IStoreListener
{
    [SerializeField] private IAPInfo iapInfo;
    private const string SPACE = " ";

    private IAPData[] iapDatas;

    private IStoreController m_StoreController;          // The Unity Purchasing system.
    private IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

    private string currentPurchasedIAP;

    public OnPurchaseSuccess onPurchaseSuccess;
    public OnStoreInitialize onStoreInitialize;

    public static IAPManager instance;

    /// <summary>
    /// Both fields are set only in OnInitialized, so this stays false until the store has answered
    /// successfully.
    /// </summary>
    private bool isInitialized
    {
        get
        {
            return m_StoreController != null && m_StoreExtensionProvider != null;
        }
    }

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Does nothing when no IAPInfo is assigned; once a controller exists, later calls only reload
    /// the product list.
    /// </summary>
    public void Initialize()
    {
        if (iapInfo != null)
        {
            iapDatas = iapInfo.IAPDatas;

            //Initialize Purchasing
            if (m_StoreController == null)
            {
                InitializePurchasing();
            }
        }
    }

    public void RestorePurchases()
    {
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;

        SetupIAPPrice();
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.LogError("OnInitializeFailed InitializationFailureReason:" + error);
    }

    //called every time someone buys any IAP
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // The test does not use the loop index: it passes when the delivered ID equals the ID last
        // given to BuyProduct, and the loop only makes sure iapDatas is not empty.
        bool isIAPPurchased = false;

        for (int i = 0; i < iapDatas.Length; i++)
        {
            if (String.Equals(args.purchasedProduct.definition.id, currentPurchasedIAP, StringComparison.Ordinal))
            {
                isIAPPurchased = true;
                onPurchaseSuccess();
                onPurchaseSuccess = null; // set to null after using
                Debug.Log("ProcessPurchase: PASS. Product: '" + args.purchasedProduct.definition.id + "'");
                break;
            }
        }

        if (!isIAPPurchased)
        {
            Debug.Log("ProcessPurchase: FAIL. Unrecognized product: '" + args.purchasedProduct.definition.id + "'");
        }

        onPurchaseSuccess = null; // set to null after using
        // Complete tells Unity IAP the transaction is finished, including for unrecognized
        // products, so it is not delivered again.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.LogError(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",
                            product.definition.storeSpecificId, failureReason));
        onPurchaseSuccess = null; // a declined purchase must not pay out with the next one
    }

    #region PRIVATE METHODS

    /// <summary>
    /// Takes the currency code from the first product only, so iapDatas needs at least one entry.
    /// The prefix stays empty. For "RM", "MYR", "JPY" and "KRW" the postfix is also empty. For any
    /// other code the code itself becomes the postfix, so a store reporting "USD" gives the postfix
    /// "USD".
    /// </summary>
    private void SetupIAPPrice()
    {
        StringBuilder sb = new StringBuilder();
        string iapCurrencyPrefix = string.Empty;
        string iapCurrencyPostfix = string.Empty;

        string storeCode = m_StoreController.products.WithID(iapDatas[0].id).metadata.isoCurrencyCode;

        if (storeCode == "RM" || storeCode == "MYR")
        {
        }
        else if (storeCode == "JPY" || storeCode == "KRW") //Japan or Korean
        {
            iapCurrencyPostfix = string.Empty;//yen
        }
        else
        {
            iapCurrencyPostfix = string.Empty + storeCode;
        }

        // These arrays run parallel to iapDatas: index i holds product i's display string and its
        // numeric localized price.
        string[] prices = new string[iapDatas.Length];
        decimal[] priceVals = new decimal[iapDatas.Length];

        for (int i = 0; i < iapDatas.Length; i++)
        {
            prices[i] = StringHelper.MergeString(sb, iapCurrencyPrefix, m_StoreController.products.WithID(iapDatas[i].id).metadata.localizedPriceString, iapCurrencyPostfix);
            priceVals[i] = m_StoreController.products.WithID(iapDatas[i].id).metadata.localizedPrice;
        }

        if (onStoreInitialize != null)
        {
            //send product price infos to shop panel
            onStoreInitialize(iapDatas, prices, priceVals, iapCurrencyPrefix, iapCurrencyPostfix);
        }

        // Marks the shop as loaded whether or not a listener was attached.
        ShopPanel.instance.loaded = true;
    }

    #endregion

    private void InitializePurchasing()
    {
        if (isInitialized)
        {
            return;
        }

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        for (int i = 0; i < iapDatas.Length; i++)
        {
            IAPData data = iapDatas[i];
            builder.AddProduct(data.id, data.type);
        }

        // Initialization runs asynchronously, and the result comes back through OnInitialized or
        // OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }

    public void BuyProduct(string _productId)
    {
        if (isInitialized)
        {
            // The ID is recorded before the availability check, and ProcessPurchase later compares
            // the delivered product against it.
            currentPurchasedIAP = _productId;
            Product product = m_StoreController.products.WithID(_productId);

            if (product != null && product.availableToPurchase)
            {
                m_StoreController.InitiatePurchase(product);
            }
            else
            {
                Debug.LogError("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        else
        {
            Debug.LogError("BuyProductID FAIL. Not initialized.");
        }
    }

    //DELEGATES

    public delegate void OnPurchaseSuccess();
    /// <summary>
    /// The prices and priceVals arrays have the same length and order as iapDatas.
    /// </summary>
    public delegate void OnStoreInitialize(IAPData[] iapDatas, string[] prices, decimal[] priceVals, string currencyPrefix, string currencyPostfix);
}
