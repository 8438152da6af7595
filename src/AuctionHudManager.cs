/*
 * Shows the auction window on each client and sends this player's bids, driven by Auction's static
 * events. It subscribes in Awake and unsubscribes in OnDestroy. When an auction starts, it clones
 * the card panel for the starting player's current spot into the window, hides its Unowned part,
 * hides the turn controls and resets the bid text. Turn events reach only the bidder's client and
 * toggle the turn controls. Buttons call Auction.EndTurn with an amount to add, or withdraw.
 */
using TMPro;
using UnityEngine;

public class AuctionHudManager : MonoBehaviour
{
    [SerializeField]
    private GameObject turnUiObject;
    [SerializeField]
    private GameObject mainUiObject;

    [SerializeField] private TMP_Text bidAmountText;
    
    private Property _currentAuctionProperty;
    private GameObject _currentCardPanel;
    
    private void Awake()
    {
        Auction.AuctionStartedEvent += OnAuctionStarted;
        Auction.AuctionEndedEvent += OnAuctionEnded;
        Auction.AuctionTurnStartedTargetEvent += OnTurnStarted;
        Auction.AuctionTurnEndedTargetEvent += OnTurnEnded;
        Auction.BidChangedEvent += OnBidChanged;
    }

    private void OnDestroy()
    {
        Auction.AuctionStartedEvent -= OnAuctionStarted;
        Auction.AuctionEndedEvent -= OnAuctionEnded;
        Auction.AuctionTurnStartedTargetEvent -= OnTurnStarted;
        Auction.AuctionTurnEndedTargetEvent -= OnTurnEnded;
        Auction.BidChangedEvent -= OnBidChanged;
    }

    private void OnAuctionStarted(Player2 startPlayer, Property property)
    {
        _currentAuctionProperty = property;
        CardPanel2 cardPanel = CardPanelManager.GetCardPanelFromSpot(startPlayer.currentSpot.Value);
        
        // Destroying the previous clone keeps a single card panel in the window across auctions.
        if (_currentCardPanel != null)
        {
            Destroy(_currentCardPanel);
        }
        // The clone is parented under the first child of the main window.
        _currentCardPanel = Instantiate(cardPanel.gameObject, mainUiObject.transform.GetChild(0));
        _currentCardPanel.transform.Find("Unowned").gameObject.SetActive(false);
        
        mainUiObject.SetActive(true);
        _currentCardPanel.SetActive(true);
        turnUiObject.SetActive(false);

        bidAmountText.text = "$" + 0.ToString();
    }
    
    private void OnAuctionEnded()
    {
        mainUiObject.SetActive(false);
    }

    private void OnTurnStarted(Player2 player)
    {
        turnUiObject.SetActive(true);
    }
    
    private void OnTurnEnded(Player2 player)
    {
        turnUiObject.SetActive(false);
    }

    private void OnBidChanged(int newAmnt)
    {
        bidAmountText.text = "$" + newAmnt.ToString();
    }

    #region Bid And Leave Buttons
    private void OnBidClicked(int amnt)
    {
        Auction.EndTurn(true, amnt);
    }

    public void OnLeaveClicked()
    {
        // The server ignores the amount when withdrawing.
        Auction.EndTurn(false, -1);
    }

    /// <summary>
    /// Amounts are added to the bid; with the bid at 100, OnBid10 asks for 110.
    /// </summary>
    public void OnBid1()
    {
        OnBidClicked(1);
    }
    public void OnBid10()
    {
        OnBidClicked(10);
    }
    public void OnBid100()
    {
        OnBidClicked(100);
    }
    #endregion
}
