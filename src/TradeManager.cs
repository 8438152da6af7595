/*
 * Applies an accepted trade by moving money both ways, reassigning properties and raising
 * networked ownership events so each HUD recolours.
 */
using FishNet;
using FishNet.Observing;
using FishNet.Object;
using UnityEngine;

using PropertiesOwnershipPair = Trading.PropertiesOwnershipPair;

public class TradeManager : NetworkBehaviour
{
    public static void TradeOfferAccepted(Trading.TradeOffer offer)
    {
        // The sender gains WantMoney and pays OfferMoney. Offering 100 and wanting 50 leaves the
        // sender 50 down and the receiver 50 up.
        offer.sendPlayer.money.Value += offer.WantMoney;
        offer.sendPlayer.money.Value -= offer.OfferMoney;

        offer.receivePlayer.money.Value += offer.OfferMoney;
        offer.receivePlayer.money.Value -= offer.WantMoney;

        foreach (var wantProperty in offer.WantProperties)
        {
            // WantProperties go to the sender and OfferProperties go to the receiver, and each
            // move raises its own event.
            wantProperty.ownerServerId.Value = offer.sendPlayer.serverId.Value;
            NetworkedLocalUIEvents.InvokePlayerPropertyOwnershipEvent(offer.sendPlayer, wantProperty);
        }

        foreach (var offerProperty in offer.OfferProperties)
        {
            offerProperty.ownerServerId.Value = offer.receivePlayer.serverId.Value;
            NetworkedLocalUIEvents.InvokePlayerPropertyOwnershipEvent(offer.receivePlayer, offerProperty);
        }

        Debug.Log("Trade offer officialized!");

        offer = null;
    }

}
