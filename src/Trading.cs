/*
 * Drives the trade window from its buttons. Opening it sets the shared PropertiesUI._isTrading
 * flag and hides accept and decline. Sending checks the text fields and builds a TradeOffer;
 * accepting hands that offer to TradeManager and then closes the window. Checking stops at the
 * first bad field and writes the reason into the offer text. Each side's properties come from a
 * space-separated list of names, and each name must exist in PropertiesManager2 and belong to that
 * side's player. Accept and decline appear only once a send succeeds, and a later failed send
 * leaves them and the earlier offer in place.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// The trade window: the current player names the other player, what they offer and what they want; the other
/// player accepts or declines. The turn cannot end while the window is open.
/// </summary>
public class Trading : MonoBehaviour
{
    /// <summary>
    /// Filled only by OnSendOfferClicked: the sender's side supplies OfferMoney and
    /// OfferProperties, and the receiver's side supplies WantMoney and WantProperties.
    /// </summary>
    public class TradeOffer
    {
        public Player2 sendPlayer;
        public Player2 receivePlayer;
        public int OfferMoney;
        public int WantMoney;
        public List<Property> OfferProperties = new List<Property>();
        public List<Property> WantProperties = new List<Property>();
    }

    // One side of an offer: a player and the properties that side gives.
    public class PropertiesOwnershipPair
    {
        public Player2 player;
        public List<Property> properties = new List<Property>();
    }

    /// <summary>
    /// Looked up once in Awake by exact child names; Transform.Find searches direct children only,
    /// so each control must sit directly under its parent.
    /// </summary>
    private GameObject tradeWindow;
    private TMP_InputField playerInput, offerMoneyInput, offerPropertiesInput, wantMoneyInput, wantPropertiesInput;
    private TMP_Text offerText;
    private GameObject acceptButton, declineButton;

    /// <summary>
    /// Null until a send succeeds, and null again after Close or a new OnTradeClicked;
    /// OnAcceptClicked passes whatever is stored, and the accept button is hidden whenever this is
    /// null.
    /// </summary>
    private TradeOffer _offer;

    private void Awake()
    {
        tradeWindow = transform.Find("TradeWindow").gameObject;
        playerInput = tradeWindow.transform.Find("PlayerInput").GetComponent<TMP_InputField>();
        offerMoneyInput = tradeWindow.transform.Find("OfferMoneyInput").GetComponent<TMP_InputField>();
        offerPropertiesInput = tradeWindow.transform.Find("OfferPropertiesInput").GetComponent<TMP_InputField>();
        wantMoneyInput = tradeWindow.transform.Find("WantMoneyInput").GetComponent<TMP_InputField>();
        wantPropertiesInput = tradeWindow.transform.Find("WantPropertiesInput").GetComponent<TMP_InputField>();
        offerText = tradeWindow.transform.Find("OfferText").GetComponent<TMP_Text>();
        acceptButton = tradeWindow.transform.Find("AcceptButton").gameObject;
        declineButton = tradeWindow.transform.Find("DeclineButton").gameObject;
    }

    public void OnTradeClicked()
    {
        PropertiesUI._isTrading = true;
        // Drops any offer left from an earlier opening, so it cannot be accepted after the window
        // reopens.
        _offer = null;

        tradeWindow.SetActive(true);
        acceptButton.SetActive(false);
        declineButton.SetActive(false);
        offerText.text = GameManager2.GetCurrentPlayer().steamDisplayName.Value + "'s offer";
    }

    public void OnSendOfferClicked()
    {
        Player2 sendPlayer = GameManager2.GetCurrentPlayer();
        int playerCount = PlayerManager2.GetPlayers().Count;

        // Server ids from 0 to the player count minus one pass; with three players "2" passes,
        // while "3", "-1" or "x" gives the not-exists message.
        if (!int.TryParse(playerInput.text, out int receiveId) || receiveId < 0 || receiveId >= playerCount)
        {
            offerText.text = "Player " + playerInput.text + " does not exist.";
            return;
        }
        // Compared by server id, so a sender who types their own id is refused before any other
        // field is read.
        if (receiveId == sendPlayer.serverId.Value)
        {
            offerText.text = "You cannot trade with yourself.";
            return;
        }

        // The || short-circuits: the first reader that fails has already written its message into
        // offerText, the rest are skipped, and _offer and the buttons keep their previous state.
        if (!TryReadMoney(offerMoneyInput, out int offerMoney) || !TryReadMoney(wantMoneyInput, out int wantMoney)
            || !TryReadSide(sendPlayer, offerPropertiesInput.text, out PropertiesOwnershipPair offerSide)
            || !TryReadSide(PlayerManager2.GetPlayerFromServerId(receiveId), wantPropertiesInput.text, out PropertiesOwnershipPair wantSide))
        {
            return;
        }

        _offer = new TradeOffer
        {
            sendPlayer = offerSide.player,
            receivePlayer = wantSide.player,
            OfferMoney = offerMoney,
            WantMoney = wantMoney,
            OfferProperties = offerSide.properties,
            WantProperties = wantSide.properties,
        };

        // Example: Alice offers one property with an empty offer-money field and asks Bob for 100;
        // the text reads "Bob, Alice offers <property> and $0 for $100."
        offerText.text = wantSide.player.steamDisplayName.Value + ", " + sendPlayer.steamDisplayName.Value + " offers "
            + Describe(offerSide, offerMoney) + " for " + Describe(wantSide, wantMoney) + ".";
        acceptButton.SetActive(true);
        declineButton.SetActive(true);
    }

    public void OnAcceptClicked()
    {
        TradeManager.TradeOfferAccepted(_offer);
        Close();
    }

    public void OnDeclineClicked()
    {
        Close();
    }

    /// <summary>
    /// Shared by accept and decline: it drops the offer and clears the _isTrading flag that
    /// OnTradeClicked set.
    /// </summary>
    private void Close()
    {
        _offer = null;
        tradeWindow.SetActive(false);
        PropertiesUI._isTrading = false;
    }

    private bool TryReadMoney(TMP_InputField field, out int amount)
    {
        amount = 0;
        // An empty field counts as 0; any other text must parse as a non-negative int, so "-5",
        // "1.5" or a value past int.MaxValue is rejected.
        if (field.text == "" || (int.TryParse(field.text, out amount) && amount >= 0))
        {
            return true;
        }
        offerText.text = field.text + " is not an amount of money.";
        return false;
    }

    private bool TryReadSide(Player2 player, string names, out PropertiesOwnershipPair side)
    {
        // The side exists before the names are checked, so a failed call still hands out a partial
        // side; the caller uses the sides only when every reader succeeds.
        side = new PropertiesOwnershipPair { player = player };
        // Names are single words split on spaces, with empty pieces dropped; an empty field gives
        // a side with no properties, and a name typed twice is added twice.
        foreach (string name in names.Split(' ', StringSplitOptions.RemoveEmptyEntries))
        {
            Property property = FindProperty(name);
            if (property == null)
            {
                offerText.text = name + " does not exist.";
                return false;
            }
            // Ownership is checked by server id, so a property owned by anyone but this side's
            // player stops the read.
            if (property.ownerServerId.Value != player.serverId.Value)
            {
                offerText.text = player.steamDisplayName.Value + " does not own " + name + ".";
                return false;
            }
            side.properties.Add(property);
        }
        return true;
    }

    private static Property FindProperty(string name)
    {
        // Only names of at least two characters that end in a digit reach PropertiesManager2;
        // anything else counts as not existing.
        if (name.Length < 2 || !char.IsDigit(name[^1]))
        {
            return null;
        }
        (string type, int number) = PropertiesManager2.GetPropertyNameAndNumber(name);
        // A name whose type is not in the dictionary, or whose number is not below that type's
        // list count, also gives null.
        return PropertiesManager2.PropertiesDictionary.TryGetValue(type, out List<Property> properties) && number < properties.Count ? properties[number] : null;
    }

    private static string Describe(PropertiesOwnershipPair side, int money)
    {
        // Lists the property object names and then always the money, so a side with no properties
        // and 0 reads "$0".
        List<string> parts = side.properties.ConvertAll(property => property.transform.name);
        parts.Add("$" + money);
        return string.Join(" and ", parts);
    }
}
