/*
 * Connects the game to Unity IAP. StartInit builds a static catalog of product lists and registers
 * every product with the store, plus a sale variant for each discounted one. The store controller
 * arrives asynchronously in OnInitialized. Until then, price lookups return empty strings and
 * purchases only log a failure. Callers choose a product by list index and position, and the
 * store's result callbacks report to ShopInfo. The catalog and controller are static, so all
 * instances share them.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using System.Collections.Generic;

using UnityEngine.Purchasing.Security;

public class Purchaser : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Static, so every Purchaser instance sees the same store connection. It is set only in
    /// OnInitialized.
    /// </summary>
    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;

    /// <summary>
    /// Product lists in the order StartInit adds them: index 0 main, 1 tickets, 2 DLC, 3 unique
    /// offers, 4 ad offer.
    /// </summary>
    private static List<InAppData[]> PURCHASES;
    public void StartInit() {
        // Once the store has answered, the catalog is not rebuilt. A call before that rebuilds it
        // and requests initialization again.
        if (m_StoreController == null)
        {
            PURCHASES = new List<InAppData[]>();

            //MAIN
            PURCHASES.Add(new InAppData[4] { new InAppData("main.first", 0, ProductType.Consumable) ,
                 new InAppData("main.second", 30, ProductType.Consumable),
                new InAppData("main.third", 50, ProductType.Consumable),
                new InAppData("main.forth", 60, ProductType.Consumable) } );

            //TICKETS
            PURCHASES.Add(new InAppData[3] { new InAppData("tickets.first", 0, ProductType.Consumable) ,
                  new InAppData("tickets.second", 45, ProductType.Consumable),
                new InAppData("tickets.third", 65, ProductType.Consumable) } );

            //DLC
            PURCHASES.Add(new InAppData[5] { new InAppData("dlc.first", 50, ProductType.NonConsumable) ,
                  new InAppData("dlc.second", 60, ProductType.NonConsumable),
                new InAppData("dlc.third", 60, ProductType.NonConsumable), 
                new InAppData("dlc.forth", 70, ProductType.NonConsumable),
                new InAppData("dlc.tuning", 60, ProductType.NonConsumable)} );

            //UNIQUEOFFER
            PURCHASES.Add(new InAppData[3] { new InAppData("offer.first", 0, ProductType.NonConsumable) ,
                  new InAppData("offer.second", 0, ProductType.NonConsumable),
                new InAppData("offer.third", 0, ProductType.NonConsumable) } );

            //ADOFFER
            PURCHASES.Add(new InAppData[1] { new InAppData("addisable.cheap", 0, ProductType.NonConsumable) } );

            InitializePurchasing();
        }
    }

    public void InitializePurchasing()
    {
        if (IsInitialized())
        {
            return;
        }
		
		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		
		       for (int i = 0; i < PURCHASES.Count; i++ )
            {
                for (int j = 0; j < PURCHASES[i].Length; j++)
                {
                    InAppData _dat = PURCHASES[i][j];
                    builder.AddProduct(_dat.ID, _dat.Type);

                    // A discounted product is registered twice, under its ID and its SaleID, so
                    // both can be priced and bought.
                    if (_dat.HasSaleOffer == true)
                    {
                        builder.AddProduct(_dat.SaleID, _dat.Type);
                    }
                }
            }

        // Initialization is asynchronous, and the result arrives in OnInitialized or
        // OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }

    public InAppData GetInAppData(EShopSection _section, int _id) {
        // Sections are numbered from 1 here, unlike BuyPurchaseN, which indexes PURCHASES
        // directly. An index out of range throws.
        return PURCHASES[((int)_section) - 1][_id];
    }

    public string GetPriceByID(string _id) {
        
        if (m_StoreController == null || m_StoreController.products == null)
            return string.Empty;
        Product product = m_StoreController.products.WithID(_id);
        if (product == null)
            return string.Empty;
        return product.metadata.localizedPriceString;
    }

    private bool IsInitialized() {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }


    /// <summary>
    /// _type is a raw PURCHASES index. For example, (0, 1, true) selects main.second, which has a
    /// 30 discount, so main.second.sale is bought. With _sale false, or for main.first with no
    /// discount, the plain ID is used.
    /// </summary>
    public void BuyPurchaseN(int _type, int _id, bool _sale) {
        InAppData _data = PURCHASES[_type][_id];

        string _pid = _data.ID;

        if (_sale == true && _data.HasSaleOffer == true)
        {
            _pid = _data.SaleID;
            
        }

        BuyProductID(_pid);
    }

    private void BuyProductID(string productId)
    {
        if (IsInitialized())
        {
            // Only products known to the store and available to buy start a purchase. Otherwise
            // only a log line is written, and ShopInfo receives no failure call.
            Product product = m_StoreController.products.WithID(productId);

            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                m_StoreController.InitiatePurchase(product); 
            }
            else
            {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        else
        {
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }

    // Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
    // Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
    public void RestorePurchases()
    {
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        if (Application.platform == RuntimePlatform.IPhonePlayer || 
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");

            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // The callback only logs the result. Restored products arrive through ProcessPurchase.
            apple.RestoreTransactions((result) => {
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        else
        {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
		}
    }

    #region IStoreListener

	/// <summary>
	/// Storing both values makes IsInitialized true, which enables prices and purchases.
	/// </summary>
	public void OnInitialized(IStoreController controller, IExtensionProvider extensions) {
		Debug.Log("OnInitialized: PASS");
		
		m_StoreController = controller;
		m_StoreExtensionProvider = extensions;
	}
	
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

  

    /// <summary>
    /// The event arguments are not read, so ShopInfo learns of a completed purchase without product
    /// details. Returning Complete tells Unity IAP the purchase needs no further processing.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        ShopInfo.PurchaseComplete();
		return PurchaseProcessingResult.Complete;
    }

    /// <summary>
    /// Every failure reason, including user cancellation, is reported to ShopInfo the same way.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason) {
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
        ShopInfo.PurchaseFail();
    }

    #endregion
}
