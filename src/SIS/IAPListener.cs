using UnityEngine;
using SIS;

namespace SIS
{
public class IAPListener : MonoBehaviour
{
    public bool    debug;
    
    /// <summary>
    /// Static, so one value is shared by every listener instance. While it is false, the switch
    /// below is skipped: no funds are credited and no purchase messages are shown, though ownership
    /// is still marked.
    /// </summary>
    static bool bEnableListenPurchases = false;
    /// <summary>
    /// The OnEnable event is subscribing to events for all actions relayed from the IAP system.
    /// </summary>
    void OnEnable()
    {
        // Bind the individual listener methods to events fired from the IAP engine

        IAPManager.inventoryRequestFailedEvent += HandleFailedInventory;

        IAPManager.purchaseSucceededEvent += HandleSuccessfulPurchase;
        IAPManager.purchaseFailedEvent += HandleFailedPurchase;

        // Virtual purchases go through the same handler, so virtual non-consumables are marked
        // owned the same way as real-money ones.
        IAPManager.virtualPurchaseSucceededEvent += HandleSuccessfulPurchase;
        IAPManager.virtualPurchaseFailedEvent    += HandleFailedVirtualPurchase;

        ShopManager.itemSelectedEvent    += HandleSelectedItem;
        ShopManager.itemDeselectedEvent  += HandleDeselectedItem;
    }
    
    
    /// <summary>
    /// The OnDisable event is unsubscribing from events.
    /// </summary>
    void OnDisable()
    {
        // Each handler must be removed here exactly as it was added in OnEnable. The events are
        // static, so a missed removal keeps calling this component after it is disabled, and
        // re-enabling would subscribe it twice.
        IAPManager.inventoryRequestFailedEvent -= HandleFailedInventory;
        
        IAPManager.purchaseSucceededEvent -= HandleSuccessfulPurchase;
        IAPManager.purchaseFailedEvent    -= HandleFailedPurchase;
        
        IAPManager.virtualPurchaseSucceededEvent -= HandleSuccessfulPurchase;
        IAPManager.virtualPurchaseFailedEvent    -= HandleFailedVirtualPurchase;
        
        ShopManager.itemSelectedEvent    -= HandleSelectedItem;
        ShopManager.itemDeselectedEvent  -= HandleDeselectedItem;
    }
    
    
    /// <summary>
    /// Listeners for successful purchases
    /// </summary>
    /// <param name="id">the store ID for the item</param>
    public void HandleSuccessfulPurchase(string id)
    {
        if (debug == true)
            Debug.Log ("HandleSuccessfulPurchase: " + id);
        
        // check if the item is non-consumable or a subscription, mark it as purchased
        
        IAPItem iapItem = null;
        
        // Looks the item up only when a shop is present; without one, iapItem stays null and
        // nothing is marked.
        if (ShopManager.GetInstance())
        {
            iapItem = ShopManager.GetIAPItem (id);
        }
        
        if (iapItem != null)
        {
            // Consumables are left unmarked, so they can be bought again.
            if (iapItem.type == IAPType.nonConsumable || iapItem.type == IAPType.nonConsumableVirtual || iapItem.type == IAPType.subscription)
            {
                if (debug == true) Debug.Log ("Item Purchased");
                
                iapItem.Purchased (true);
            }
        }
        
        if (bEnableListenPurchases) {
            switch (id) {
                case "com.dranevik.vbuxbundle1":
                    // The credited amount and the amount in the message are separate literals and
                    // must be changed together.
                    DBManager.IncreaseFunds ("vbux", 375);
                    ShopManager.ShowMessage ("375 vbux were added to your balance!");
                    break;

                case "com.dranevik.vbuxbundle2":
                    DBManager.IncreaseFunds ("vbux", 760);
                    ShopManager.ShowMessage ("760 vbux were added to your balance!");
                    break;

                case "com.dranevik.vbuxbundle3":
                    DBManager.IncreaseFunds ("vbux", 1800);
                    ShopManager.ShowMessage ("1800 vbux were added to your balance!");
                    break;

                case "com.dranevik.vbuxbundle4":
                    DBManager.IncreaseFunds ("vbux", 3700);
                    ShopManager.ShowMessage ("3700 vbux were added to your balance!");
                    break;

                // A restore only confirms to the player; it credits nothing.
                case "restore":
                    ShopManager.ShowMessage ("Restored transactions!");
                    break;

                // Any id not listed above lands here, including ids the shop does not know.
                default:
                    ShowIGCMessage (id);
                    break;
            }
        }
    }
    
    
    
    void ShowIGCMessage (string id)
    {
        IAPItem iapItem = ShopManager.GetIAPItem (id);
        
        if (iapItem != null)
        {
            ShopManager.ShowMessage (iapItem.title.text + " was added to your inventory!");
        }
        else
        {
            // With no matching item, the raw store id is shown to the player.
            ShopManager.ShowMessage ("[" + id + "]  NOT FOUND!!");
        }
    }
    
    
    /// <summary>
    /// Listeners for failed inventory requests
    /// </summary>
    /// <param name="error">A debug string of the error</param>
    void HandleFailedInventory(string error)
    {
        // Show the error if the shop is present
        if (ShopManager.GetInstance())
        {
            ShopManager.ShowMessage (error);
        }
    }
    
    
    /// <summary>
    /// Listeners for when purchases fail. The error is shown through ShopManager.
    /// </summary>
    /// <param name="error">A debug string of the error</param>
    void HandleFailedPurchase(string error)
    {
        // Show the error if the shop is present
        if (ShopManager.GetInstance())
        {
            ShopManager.ShowMessage (error);
        }
    }
    
    
    /// <summary>
    /// Listeners for when virtual purchases fail. The error is shown through ShopManager.
    /// </summary>
    /// <param name="error">a debug string of the error</param>
    /// <param name="id">The requested product</param>
    void HandleFailedVirtualPurchase(string error, string id)
    {
        
        // Show the error if the shop is present
        if (ShopManager.GetInstance())
        {
            ShopManager.ShowMessage (error);
        }
    }
    
    
    /// <summary>
    /// When the user selects an item, log it in debug mode
    /// </summary>
    /// <param name="id">The store ID</param>
    void HandleSelectedItem(string id)
    {
        if (debug == true) Debug.Log ("Selected: " + id);
    }
    
    /// <summary>
    /// When the user deselects an item, log it in debug mode
    /// </summary>
    /// <param name="id">The store ID</param>
    void HandleDeselectedItem(string id)
    {
        if (debug == true) Debug.Log ("Deselected: " + id);
    }
}
}
