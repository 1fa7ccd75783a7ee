/// <summary>
/// Buys a pack through the billing store by its PurchasablePacks index; on success it counts the
/// purchase per product id in the save, saves and refreshes the view, and on failure shows a
/// message dialog.
/// </summary>
public class ShopManager : SingletonMono<ShopManager>
{
    /// <summary>
    /// Product ids in the order of PurchasablePacks.
    /// </summary>
    static readonly string[] productIds = {
        "com.dragon.starterpack",
        "com.dragon.combopack1",
        "com.dragon.combopack2",
        "com.dragon.poorcombopack1",
        "com.dragon.poorcombopack2"
    };

    public void BuyAGamePack(int packID)
    {
        // A packID outside 0 to 4 throws IndexOutOfRangeException before any purchase starts.
        string productId = productIds[packID];
        BillingStore.Purchase(productId, delegate (bool paid)
        {
            if (paid)
            {
                var iapPurchased = SingletonMono<DataManager>.I.saveData.iapPurchased;
                int count;
                // TryGetValue leaves count at 0 for a first purchase, so the entry becomes 1.
                iapPurchased.TryGetValue(productId, out count);
                iapPurchased[productId] = count + 1;
                SingletonMono<DataManager>.I.SaveGameData();
                ViewManager.RefreshView();
            }
            else
            {
                MessageDialogParams messageDialogParams = new MessageDialogParams();
                messageDialogParams.msg = "Purchase failed! Please try again later!";
                DialogManager.Show(DialogIndex.MessageDialog, messageDialogParams);
            }
        });
    }
}
