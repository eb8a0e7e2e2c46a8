/*
 * Runs in-app purchasing through Unity IAP: Awake registers two consumable products and starts
 * initialization with this object as the store listener, and OnInitialized keeps the controller
 * the buy methods need. buyCoinBundle and buyNoAD raise the UI block before starting a purchase,
 * and ProcessPurchase or OnPurchaseFailed lowers it again. A validated receipt grants the reward
 * for its product, either the no-ads flag or a coin bundle.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Purchasing.Security;
using UnityEngine.Purchasing;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

public class IAPManager : MonoBehaviour, IStoreListener
{
    public static IAPManager instance;
    private IStoreController controller;
    private IExtensionProvider extensions;

    private bool IsInitialized = false;

    static Action<bool> restoreCallback;

    static Dictionary<string, int> productRewards;

    private void Awake()
    {
        instance = this;

        // Each AddProduct maps one internal id, matched later in ProcessPurchase, to a separate
        // store product id for Google Play and for the Apple App Store.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.AddProduct("NOAD", ProductType.Consumable, new IDs
        {
            { "com.cyrorix.noad", GooglePlay.Name },
             { "CYRORIX_noad", AppleAppStore.Name }
        });

        builder.AddProduct("COIN", ProductType.Consumable, new IDs
        {
            { "com.cyrorix.coinbundle", GooglePlay.Name },
             { "CYRORIX_coinbundle", AppleAppStore.Name }
        });

        UnityPurchasing.Initialize(this, builder);
        IsInitialized = true;
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        this.controller = controller;
        this.extensions = extensions;
        // Restore purchases automatically with some IAP implementations.

        var appleExtensions = extensions.GetExtension<IAppleExtensions>();
        // Any restored transactions are handed to ProcessPurchase, as with new purchases.
        appleExtensions.RestoreTransactions((result) =>
        {
            if (result)
            {
            }
        });
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        bool validPurchase = true;
        // The validator checks receipt signatures locally against the embedded store keys and the
        // bundle identifier; Validate throws IAPSecurityException for a receipt that fails, which
        // is the only case that clears validPurchase.
        var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.bundleIdentifier);

        // On Google Play, result will have a single product Id.
        // On Apple stores, receipts contain multiple products.
        try
        {
            IPurchaseReceipt[] result = validator.Validate(e.purchasedProduct.receipt);
            // For informational purposes, we list the receipt(s)
            Debug.Log("Receipt is valid. Contents:");
            foreach (IPurchaseReceipt productReceipt in result)
            {
                Debug.Log(productReceipt.productID);
                Debug.Log(productReceipt.purchaseDate);
                Debug.Log(productReceipt.transactionID);

                GooglePlayReceipt google = productReceipt as GooglePlayReceipt;
                if (null != google)
                {
                    Debug.Log(google.purchaseState);
                    Debug.Log(google.purchaseToken);
                }

                AppleInAppPurchaseReceipt apple = productReceipt as AppleInAppPurchaseReceipt;
                if (null != apple)
                {
                    Debug.Log(apple.originalTransactionIdentifier);
                    Debug.Log(apple.cancellationDate);
                    Debug.Log(apple.quantity);
                }
            }
        }
        catch (IAPSecurityException)
        {
            Debug.Log("Invalid receipt, not unlocking content");
            validPurchase = false;
        }


        if (validPurchase)
        {
            // The switch uses the internal ids from Awake, not the store ids; any other id grants
            // nothing.
            switch (e.purchasedProduct.definition.id)
            {
                case "NOAD":
                    SetNoADS();
                    break;
                case "COIN":
                    StagePlayManager.Instance.SetAddMoney(GameSetDef.BUY_COIN_BUNDLE);
                    break;
                default:
                    break;
            }
        }

        // Return a flag indicating wither this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
        // saving purchased products to the cloud, and when that save is delayed. 

        UI2DManager.Instance.BlockLeave(true);
        // Complete tells the store the purchase is finished, so it is not delivered again on the
        // next launch; it is returned whether or not the receipt validated.
        return PurchaseProcessingResult.Complete;


    }

    public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
    {
        // Lowers the UI block raised by the buy methods, so a cancelled or failed purchase leaves
        // the screen usable.
        UI2DManager.Instance.BlockLeave(true);
    }

    private static void SetNoADS()
    {
        // The flag is written to obscured prefs so it persists across launches, while the ads
        // manager and UI are updated at once for this session.
        ObscuredPrefs.SetInt(StrDef.SETTING_NO_AD, 1);
        AdsManager.instance.mIsRemoveAD = true;

        UI2DManager.Instance.NoAdUpdate();
    }

    public void buyCoinBundle()
    {
        UI2DManager.Instance.BlockEnter(true);
        // Requires OnInitialized to have run, since controller is assigned only there.
        controller.InitiatePurchase("COIN");

    }

    public void buyNoAD()
    {
        UI2DManager.Instance.BlockEnter(true);
        controller.InitiatePurchase("NOAD");
    }

    public void restorePurchase()
    {
    }
}
