// Stand-in for the Unibill billing library (Unibiller, PurchasableItem, PurchaseEvent): there is no store, so no purchase is ever paid; Initialise reports the store ready at once. An item asked for by id is found, with no price; the purchase events fire only when a test calls CompletePurchase, FailPurchase or CancelPurchase itself.
using System;

public class PurchasableItem
{
    public string Id { get; private set; }
    public string name { get; private set; }
    public decimal priceInLocalCurrency { get; private set; }
    public string localizedPriceString { get; private set; }

    public PurchasableItem(string id)
    {
        Id = id;
        name = id;
        priceInLocalCurrency = 0m;
        localizedPriceString = string.Empty;
    }
}

public class PurchaseEvent
{
    public PurchasableItem PurchasedItem { get; private set; }

    public PurchaseEvent(PurchasableItem item)
    {
        PurchasedItem = item;
    }
}

public enum UnibillState { SUCCESS, SUCCESS_WITH_ERRORS, CRITICAL_ERROR }

public static class Unibiller
{
    public static event Action<UnibillState> onBillerReady;
    public static event Action<PurchaseEvent> onPurchaseCompleteEvent;
    public static event Action<PurchasableItem> onPurchaseCancelled;
    public static event Action<PurchasableItem> onPurchaseFailed;

    // The store starts at once; it holds no purchases and pays for none.
    public static void Initialise()
    {
        if (onBillerReady != null) onBillerReady(UnibillState.SUCCESS);
    }

    public static PurchasableItem GetPurchasableItemById(string id)
    {
        return new PurchasableItem(id);
    }

    // Stand-in only: a test's own word that the store answered.
    public static void CompletePurchase(string id)
    {
        if (onPurchaseCompleteEvent != null) onPurchaseCompleteEvent(new PurchaseEvent(GetPurchasableItemById(id)));
    }

    public static void FailPurchase(string id)
    {
        if (onPurchaseFailed != null) onPurchaseFailed(GetPurchasableItemById(id));
    }

    public static void CancelPurchase(string id)
    {
        if (onPurchaseCancelled != null) onPurchaseCancelled(GetPurchasableItemById(id));
    }
}
