/*
 * Drives the card panel for a property that can be bought. Enable shows one of four button groups
 * depending on whether the property is owned, whether the viewer owns it and whether the current
 * player just landed on it. Landing on someone else's property charges the current player. Buy
 * clicks record the kind of purchase in currPurchaseType and request it through EconomyManager2.
 * The outcome arrives on HandleAttemptPurchaseEvent, subscribed in Awake and removed in OnDestroy,
 * which uses that field to pick the follow-up. Mortgage clicks call the property's server methods
 * and then refresh the owned view.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MarketCardPanel2 : CardPanel2
{
    // GameObject management:
    public GameObject ownedObject, unownedObject, ownedJustLookingObject, unownedJustLookingObject;

    private void Awake()
    {
        NetworkedLocalUIEvents.HandleAttemptPurchaseEvent += HandleAttemptPurchaseEvent;
    }

    private void OnDestroy()
    {
        // The event is reached through its type name, so without this the destroyed panel would
        // stay subscribed and keep receiving results.
        NetworkedLocalUIEvents.HandleAttemptPurchaseEvent -= HandleAttemptPurchaseEvent;
    }

    // Attaching the ColorProperty and enabling the correct buttons, called when the player lands on a property panel - enable the panel:
    public override void Enable(bool isOwned, bool isOwner, bool playerLanded = false)
    {
        base.Enable(isOwned, isOwner, playerLanded);
        if (playerLanded)
        {
            HandlePlayerLanded(isOwned, isOwner);
        }
        else
        {
            if (!isOwned)
            {
                SetUnownedJustLooking();
                return;
            }

            Player2 ownerPlayer = PlayerManager2.GetPlayerFromServerId(property.ownerServerId.Value);
            string propertyString = property.propertyType;
            // Colour properties form sets by colour name, while other properties form sets by
            // their type string.
            if (propertyString == "Color")
            {
                propertyString = (property as ColorProperty).PropertyColor;
            }

            bool hasSet = PropertiesManager2.DoesPlayerOwnPropertySet(ownerPlayer, propertyString);
            if (!isOwner)
            {
                SetOwnedJustLooking();
                return;
            }
            
            SetOwned(hasSet);
        }
    }

    // Handle charging players if they are not the owner:
    public virtual void HandlePlayerLanded(bool isOwned, bool isOwner)
    {
        if (isOwned)
        {
            Player2 ownerPlayer = PlayerManager2.GetPlayerFromServerId(property.ownerServerId.Value);

            string propertyString = property.propertyType;
            if (propertyString == "Color")
            {
                propertyString = (property as ColorProperty).PropertyColor;
            }

            bool hasSet = PropertiesManager2.DoesPlayerOwnPropertySet(ownerPlayer, propertyString);
            // A landing player who is not the owner is charged, with the amount depending on
            // whether the owner holds the whole set; an owner who lands sees the owned controls.
            if (!isOwner)
            {
                Player2 chargedPlayer = GameManager2.GetCurrentPlayer();
                EconomyManager2.ChargePlayerBasedOnProperty(chargedPlayer, property, hasSet);
            }
            else
            {
                SetOwned(hasSet);
            }
        }
        else
        {
            SetUnowned();
        }
    }

    #region Button management

    /// <summary>
    /// Callers pass 1 after mortgaging and 0 after unmortgaging; -1 is the value when no mortgage
    /// change is given.
    /// </summary>
    public virtual void SetOwned(bool hasSet, int isMortgaged = -1)
    {
        unownedJustLookingObject.SetActive(false);
        ownedJustLookingObject.SetActive(false);
        unownedObject.SetActive(false);
        ownedObject.SetActive(true);
    }

    public virtual void SetUnowned()
    {
        unownedObject.SetActive(true);
        ownedObject.SetActive(false);
        unownedJustLookingObject.SetActive(false);
        ownedJustLookingObject.SetActive(false);
    }

    public virtual void SetOwnedJustLooking()
    {
        unownedObject.SetActive(false);
        ownedObject.SetActive(false);
        unownedJustLookingObject.SetActive(false);
        ownedJustLookingObject.SetActive(true);
        // Shows the owner's server id number, not a player name.
        ownedJustLookingObject.GetComponentInChildren<TMP_Text>().text = $"Owned by {property.ownerServerId.Value}";
    }

    public virtual void SetUnownedJustLooking()
    {
        unownedObject.SetActive(false);
        ownedObject.SetActive(false);
        unownedJustLookingObject.SetActive(true);
        ownedJustLookingObject.SetActive(false);
    }

    #endregion

    #region Button Clicking

    /// <summary>
    /// An empty string means no purchase is pending, and results arriving then are ignored.
    /// </summary>
    public string currPurchaseType = "";
    public void OnBuyPropertyClicked()
    {
        currPurchaseType = "Property";

        // Splits the object name the same way ColorProperty does, e.g. "Brown1" gives "Brown" and
        // 1.
        var propertyType = property.transform.name.Substring(0, property.transform.name.Length - 1);
        var propertyNumber = int.Parse(property.transform.name[^1].ToString());

        Player2 currPlayer = GameManager2.GetCurrentPlayer();
        EconomyManager2.AttemptMakePropertyPurchase(currPlayer, propertyType, propertyNumber);
    }

    public void OnBuyHouseClicked()
    {
        currPurchaseType = "House";

        var propertyType = property.transform.name.Substring(0, property.transform.name.Length - 1);
        var propertyNumber = int.Parse(property.transform.name[^1].ToString());

        ColorProperty colorProperty = property as ColorProperty;

        Player2 currPlayer = GameManager2.GetCurrentPlayer();

        // Brown and DarkBlue sets have two members, so only indices 0 and 1 are checked; other
        // colours check 0, 1 and 2.
        bool hasTwoPropertiesInSet = colorProperty.PropertyColor == "Brown" || colorProperty.PropertyColor == "DarkBlue";
        for (int i = 0; i < 3; i++)
        {
            if (i == 2 && hasTwoPropertiesInSet)
                break;

            // Siblings are looked up as colour plus index, e.g. "Brown0"; a missing sibling makes
            // Find return null and this line throw.
            int houseAmount = GameManager2.PropertiesGameObjectsContainer.transform.Find(colorProperty.PropertyColor + i).gameObject.GetComponent<ColorProperty>().houses.Value;
            // Even-building rule: if any property in the set has fewer houses than this one, the
            // click does nothing. For example, with 2 houses here and 1 on a sibling, it returns.
            // This property's own entry is equal, so it passes.
            if (houseAmount < colorProperty.houses.Value)
            {
                return;
            }
        }
        EconomyManager2.AttemptHousePurchase(currPlayer, propertyType, propertyNumber);
    }

    public void HandleAttemptPurchaseEvent(bool result)
    {
        if (currPurchaseType == "")
        {
            return;
        }
        if (result)
        {
            if (currPurchaseType == "Property")
            {
                HandlePropertyPurchase();
            }
            else
            {
                HandleHousePurchase();
            }

            // Cleared only on success, so after a failed attempt a later result is still handled
            // as the same kind of purchase.
            currPurchaseType = "";
        }
        else
        {
            Debug.Log("Purchase unsuccessful!");
        }
    }

    #endregion

    #region Handle attempts

    public virtual void HandlePropertyPurchase()
    {        
        Player2 currPlayer = GameManager2.GetCurrentPlayer();
        string propertyString = property.propertyType;
        if (property.propertyType == "Color")
        {
            propertyString = (property as ColorProperty).PropertyColor;
        }
        bool hasSet = PropertiesManager2.DoesPlayerOwnPropertySet(currPlayer, propertyString);
        SetOwned(hasSet);

        Debug.Log("Purchased property successfully!");
    }

    void HandleHousePurchase()
    {
        Debug.Log("Purchased house successfully!");
    }

    #endregion

    #region Auction

    public void OnAuctionPropertyClicked()
    {
        Auction.StartAuction(GameManager2.GetCurrentPlayer(), property);
        // Set after starting the auction so that a successful result reported later is handled as
        // a property purchase.
        currPurchaseType = "Property";
        PropertiesUI.DisableForAuction();
    }

    #endregion

    #region Mortgageing and Unmortgageing

    public virtual void OnMortgagePropertyClicked()
    {
        Player2 currPlayer = GameManager2.GetCurrentPlayer();
        // Asks the server to mortgage, then redraws the owned view with the mortgaged flag 1.
        property.MortgagePropertyServer(currPlayer);
        string propertyString = property.propertyType;
        if (property.propertyType == "Color")
        {
            propertyString = (property as ColorProperty).PropertyColor;
        }
        bool hasSet = PropertiesManager2.DoesPlayerOwnPropertySet(currPlayer, propertyString);
        SetOwned(hasSet, 1);
    }

    public virtual void OnUnmortgagePropertyClicked()
    {
        Player2 currPlayer = GameManager2.GetCurrentPlayer();
        // Asks the server to unmortgage, then redraws the owned view with the mortgaged flag 0.
        property.UnmortgagePropertyServer(currPlayer);
        string propertyString = property.propertyType;
        if (property.propertyType == "Color")
        {
            propertyString = (property as ColorProperty).PropertyColor;
        }
        bool hasSet = PropertiesManager2.DoesPlayerOwnPropertySet(currPlayer, propertyString);
        SetOwned(hasSet, 0);
    }
    #endregion
}
