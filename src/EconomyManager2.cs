/*
 * Routes every money change through server RPCs: public static methods forward to one stored
 * instance, whose ServerRpc counterparts run on the server and edit the players' networked money
 * values. Purchases, house buys, property and auction buys, and player-to-player payments each
 * check the payer's balance first. They debit only when it covers the cost, and report success or
 * failure to the payer's connection through NetworkedLocalUIEvents. Rent charging announces the
 * debt to all players, then reuses the payment path. Awake must run before any static call, since
 * the wrappers dereference the stored instance.
 */
using FishNet.Object;

public class EconomyManager2 : NetworkBehaviour
{
    /// <summary>
    /// Set in Awake; an instance that awakens later replaces an earlier one.
    /// </summary>
    private static EconomyManager2 instance;

    public override void Awake()
    {
        base.Awake();

        instance = this;
    }

    /// <summary>
    /// Static entry point for other code; like the other wrappers here, it forwards to the
    /// instance's ServerRpc so the balance changes happen on the server.
    /// </summary>
    public static void ChargePlayerBasedOnProperty(Player2 player, Property property, bool ownerOwnsSet)
    {
        instance.ChargePlayerBasedOnPropertyServer(player, property, ownerOwnsSet);
    }

    /// <summary>
    /// RequireOwnership = false lets any client call this, not only the owner of this object.
    /// </summary>
    [ServerRpc(RequireOwnership = false)]
    void ChargePlayerBasedOnPropertyServer(Player2 player, Property property, bool ownerOwnsSet)
    {
        string payerName = player.steamDisplayName.Value;
        
        var propertyOwnerRentPrice = PropertiesManager2.GetPropertyRentPrice(property);

        NetworkedLocalUIEvents.InvokeSpawnPopupEventAllPlayers(payerName + " Owes " + PlayerManager2.GetPlayerFromServerId(property.ownerServerId.Value).steamDisplayName.Value + " " + propertyOwnerRentPrice, 3f);

        // Rent goes through the same all-or-nothing payment check, so a payer who can't cover it
        // gets a failure event and nothing is taken.
        AttemptMakePlayerPaymentServer(player, PlayerManager2.GetPlayerFromServerId(property.ownerServerId.Value), propertyOwnerRentPrice);
    }

    public static void AddMoney(Player2 player, int amnt)
    {
        instance.AddMoneyServer(player, amnt);
    }

    [ServerRpc(RequireOwnership = false)]
    void AddMoneyServer(Player2 player, int amnt)
    {
        // Adds with no checks, so a negative amnt lowers the balance.
        player.money.Value += amnt;

        UnityEngine.Debug.Log("Money added!");
    }

    public static void AttemptMakePurchase(Player2 player, int amount)
    {
        instance.AttemptMakePurchaseServer(player, amount);
    }

    [ServerRpc(RequireOwnership = false)]
    public void AttemptMakePurchaseServer(Player2 player, int amount)
    {
        AttemptMakePurchaseBase(player, amount);
    }

    /// <summary>
    /// Defaults doInvokeHandlers to false, unlike the instance method, so callers get only the
    /// return value and no UI event unless they ask for it.
    /// </summary>
    public static bool AttemptMakePurchaseBaseStatic(Player2 player, int amount, bool doInvokeHandlers = false)
    {
        return instance.AttemptMakePurchaseBase(player, amount, doInvokeHandlers);
    }

    bool AttemptMakePurchaseBase(Player2 player, int amount, bool doInvokeHandlers = true)
    {
        UnityEngine.Debug.Log("Attempting to make purchase!");

        // Strict less-than, so a balance equal to the price succeeds: money 200 and amount 200
        // leave 0.
        if (player.money.Value < amount)
        {
            if (doInvokeHandlers)
            {
                NetworkedLocalUIEvents.InvokeHandleAttemptPurchaseEvent(player.Owner, false);
            }

            return false;
        }

        player.money.Value -= amount;

        if (doInvokeHandlers)
        {
            NetworkedLocalUIEvents.InvokeHandleAttemptPurchaseEvent(player.Owner, true);
        }

        return true;
    }

    public static void AttemptHousePurchase(Player2 player, string propertyType, int propertyNumber)
    {
        instance.AttemptHousePurchaseServer(player, propertyType, propertyNumber);
    }

    [ServerRpc(RequireOwnership = false)]
    public void AttemptHousePurchaseServer(Player2 player, string propertyType, int propertyNumber)
    {
        ColorProperty property = PropertiesManager2.PropertiesDictionary[propertyType][propertyNumber] as ColorProperty;

        int housePrice = property.housePrice;

        // Only the property's owner may add houses; a mismatch returns without sending any UI
        // event.
        if (property.ownerServerId.Value != player.serverId.Value)
        {
            UnityEngine.Debug.Log("Incorrect player tried to purchase a house! Owner: " + property.ownerServerId.Value + " Purchaser: " + player.serverId.Value);
            return;
        }

        //Send UI event
        if (player.money.Value < housePrice)
        {
            NetworkedLocalUIEvents.InvokeHandleAttemptPurchaseEvent(player.Owner, false);
            return;
        }

        //Send UI event
        if (property.houses.Value == 5)
        {
            NetworkedLocalUIEvents.InvokeHandleAttemptPurchaseEvent(player.Owner, false);
            return;
        }

        // Money is taken only after the owner, balance and cap checks all pass.
        player.money.Value -= housePrice;

        property.AddHouseServer();

        NetworkedLocalUIEvents.InvokeHandleAttemptPurchaseEvent(player.Owner, true);
    }

    public static void AttemptMakePropertyPurchase(Player2 player, string propertyType, int propertyNumber)
    {
        instance.AttemptMakePropertyPurchaseServer(player, propertyType, propertyNumber);
    }

    [ServerRpc(RequireOwnership = false)]
    void AttemptMakePropertyPurchaseServer(Player2 player, string propertyType, int propertyNumber)
    {
        Property property = PropertiesManager2.PropertiesDictionary[propertyType][propertyNumber];

        int propertyPrice = PropertiesManager2.GetPropertyBasePrice(property);

        if (player.money.Value < propertyPrice)
        {
            NetworkedLocalUIEvents.InvokeHandleAttemptPurchaseEvent(player.Owner, false);
            return;
        }

        player.money.Value -= propertyPrice;

        // Ownership is recorded by server id, which the house purchase check compares against.
        property.ownerServerId.Value = player.serverId.Value;

        GameManager2.HandlePropertyPurchased(property);

        NetworkedLocalUIEvents.InvokeHandleAttemptPurchaseEvent(player.Owner, true);
        NetworkedLocalUIEvents.InvokePlayerPropertyOwnershipEvent(player, property);
    }

    public static void AttemptMakePropertyPurchaseAuction(Player2 player, int amount, string propertyType, int propertyNumber)
    {
        instance.AttemptMakePropertyPurchaseAuctionServer(player, amount, propertyType, propertyNumber);
    }

    [ServerRpc(RequireOwnership = false)]
    void AttemptMakePropertyPurchaseAuctionServer(Player2 player, int amount, string propertyType, int propertyNumber)
    {
        Property property = PropertiesManager2.PropertiesDictionary[propertyType][propertyNumber];

        // The charge is the amount the caller passes, not the base price, so the auction result
        // decides what is paid.
        if (player.money.Value < amount)
        {
            NetworkedLocalUIEvents.InvokeHandleAttemptPurchaseEvent(player.Owner, false);
            return;
        }

        player.money.Value -= amount;

        property.ownerServerId.Value = player.serverId.Value;

        GameManager2.HandlePropertyPurchased(property);

        NetworkedLocalUIEvents.InvokeHandleAttemptPurchaseEvent(player.Owner, true);
        NetworkedLocalUIEvents.InvokePlayerPropertyOwnershipEvent(player, property);
    }

    public static void AttemptMakePlayerPayment(Player2 fromPlayer, Player2 toPlayer, int amnt)
    {
        instance.AttemptMakePlayerPaymentServer(fromPlayer, toPlayer, amnt);
    }

    [ServerRpc(RequireOwnership = false)]
    void AttemptMakePlayerPaymentServer(Player2 fromPlayer, Player2 toPlayer, int amnt)
    {
        // All-or-nothing: if fromPlayer can't cover amnt, neither balance changes.
        if (fromPlayer.money.Value < amnt)
        {
            NetworkedLocalUIEvents.InvokeHandleAttemptPurchaseEvent(fromPlayer.Owner, false);
            return;
        }

        fromPlayer.money.Value -= amnt;

        toPlayer.money.Value += amnt;

        // Runs only after the transfer has succeeded.
        GameManager2.HandleOwedPurchaseMade(fromPlayer);

        NetworkedLocalUIEvents.InvokeHandleAttemptPurchaseEvent(fromPlayer.Owner, true);
    }
}
