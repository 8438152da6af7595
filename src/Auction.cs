/*
 * Runs a server-side, round-robin auction for one property. StartAuction on any client reaches the
 * server through a server RPC. The server announces the start to every client, builds the turn
 * order (the starting player first, then the other players in PlayerManager2 order, all active)
 * and resets the bid to zero. RoundRecursive moves to the next bidder: it tells the previous one
 * their turn ended, skips withdrawn players, drops anyone who cannot cover the bid, and otherwise
 * starts the turn on that player's client. EndTurn from the bidder either raises the bid or
 * withdraws. HandleEndRound then either sells to the last active player at the bid and announces
 * the end, or continues the rotation.
 */
using System;
using System.Collections.Generic;
using FishNet.Connection;
using FishNet.Object;
using FishNet.Object.Synchronizing;
using UnityEngine;

public class Auction : NetworkBehaviour
{
    /// <summary>
    /// Set in Awake; the static StartAuction and EndTurn wrappers go through it, so they need this
    /// component's Awake to have run first.
    /// </summary>
    private static Auction instance;
    
    /// <summary>
    /// Running total of the bid. Each accepted bid is added to it rather than replacing it.
    /// </summary>
    private int _currentBuyIn = 0;
    private Property currProperty;

    public static Action<Player2, Property> AuctionStartedEvent;
    public static Action<Player2> AuctionTurnStartedTargetEvent;
    public static Action<Player2> AuctionTurnEndedTargetEvent;
    public static Action AuctionEndedEvent;
    
    /// <summary>
    /// Index i here and in _currentAuctionPlayerActive describe the same player, and list order is
    /// the turn order.
    /// </summary>
    private List<Player2> _currentAuctionPlayers = new List<Player2>();
    private List<bool> _currentAuctionPlayerActive = new List<bool>();
    /// <summary>
    /// Starts at -1 so the first increment in RoundRecursive lands on the starting player at index
    /// 0 without ending anyone's turn.
    /// </summary>
    private int _currentPlayerIndex = -1;

    public override void Awake()
    {
        base.Awake();
        
        instance = this;
    }
    
    public static void StartAuction(Player2 startPlayer, Property property)
    {
        instance.StartAuctionServer(startPlayer, property);
    }

    [ServerRpc(RequireOwnership = false)]
    private void StartAuctionServer(Player2 startPlayer, Property property)
    {
        Debug.Log(startPlayer);
        StartAuctionObservers(startPlayer, property);

        SyncList<Player2> players = PlayerManager2.GetPlayers();
        
        _currentAuctionPlayers = new List<Player2>();
        _currentAuctionPlayerActive = new List<bool>();
        
        _currentPlayerIndex = -1;
        _currentBuyIn = 0;
        _currentAuctionPlayers.Add(startPlayer);
        _currentAuctionPlayerActive.Add(true);
        currProperty = property;
        // Matching by serverId keeps the starting player from being added twice. For example,
        // players A, B, C with B starting give the order B, A, C.
        for (int i = 0; i < players.Count; i++)
        {
            if (players[i].serverId.Value != startPlayer.serverId.Value)
            {
                _currentAuctionPlayers.Add(players[i]);
                _currentAuctionPlayerActive.Add(true);
            }
        }

        RoundRecursive();
    }
    
    [ObserversRpc]
    private void StartAuctionObservers(Player2 startPlayer, Property property)
    {
        AuctionStartedEvent?.Invoke(startPlayer, property);
    }
    
    [TargetRpc]
    private void StartAuctionTurnTarget(NetworkConnection conn, Player2 player)
    {
        AuctionTurnStartedTargetEvent?.Invoke(player);
    }
    
    [TargetRpc]
    private void EndAuctionTurnTarget(NetworkConnection conn, Player2 player)
    {
        AuctionTurnEndedTargetEvent?.Invoke(player);
    }

    private void RoundRecursive()
    {
        
        _currentPlayerIndex++;

        // Whoever held the previous index is told their turn is over before the wrap check. When
        // the index reaches Count, this still targets the last player.
        if (_currentPlayerIndex > 0)
        {
            EndAuctionTurnTarget(_currentAuctionPlayers[_currentPlayerIndex - 1].Owner, _currentAuctionPlayers[_currentPlayerIndex - 1]);
        }

        // Wraps past the end back to the first player; with 3 players, index 3 becomes 0.
        if (_currentPlayerIndex > _currentAuctionPlayers.Count - 1)
        {
            _currentPlayerIndex = 0;
        }
        Player2 currentPlayer = _currentAuctionPlayers[_currentPlayerIndex];
        // Withdrawn players are skipped by recursing. This stops because callers arrive here only
        // while at least one player is still active.
        if (!_currentAuctionPlayerActive[_currentPlayerIndex])
        {
            RoundRecursive();
            return;
        }

        // A player whose money is below the current bid is dropped; for example, money 120 against
        // a bid of 150. HandleEndRound then ends the auction or moves on.
        if (currentPlayer.money.Value < _currentBuyIn)
        {
            _currentAuctionPlayerActive[_currentPlayerIndex] = false;
            HandleEndRound();
            return;
        }
        
        // Only the bidder's own connection gets the turn event, so only their client shows bid
        // controls.
        StartAuctionTurnTarget(currentPlayer.Owner, currentPlayer);
    }
    
    public static void EndTurn(bool stillActive, int buyIn)
    {
        instance.EndTurnServer(stillActive, buyIn);
    }
    
    [ServerRpc(RequireOwnership = false)]
    private void EndTurnServer(bool stillActive, int buyIn, NetworkConnection conn = null)
    {
        Debug.Log(stillActive);

        // FishNet fills the trailing connection with the caller, so a call from anyone other than
        // the current bidder's owner is ignored.
        if (conn != null && conn != _currentAuctionPlayers[_currentPlayerIndex].Owner)
        {
            return;
        }
        
        if (stillActive)
        {
            // Rejects negative amounts and sums that would pass int.MaxValue. Returning here does
            // not end the turn, so the same bidder keeps it.
            if (buyIn < 0 || buyIn > int.MaxValue - _currentBuyIn)
            {
                return;
            }
            _currentBuyIn += buyIn;
            FireBidChangedObservers(_currentBuyIn);
        }
        else
        {
            // Withdrawal; the amount is not read on this path.
            _currentAuctionPlayerActive[_currentPlayerIndex] = false;
        }

        HandleEndRound();
    }
    
    private static Action<int> BidFromClient;
    
    [ObserversRpc]
    private void FireBidChangedObservers(int newBid)
    {
        BidChangedEvent?.Invoke(newBid);
    }
    public static Action<int> BidChangedEvent;

    private void HandleEndRound()
    {
        // Over once at most one player is active; the winner is that player.
        var (isOver, winner) = IsAuctionOver();

        if (isOver)
        {
            (string name, int number) = PropertiesManager2.GetPropertyNameAndNumber(currProperty.transform.name);
            // The property's transform name is split into name and number by PropertiesManager2,
            // and the purchase is made at the accumulated bid.
            EconomyManager2.AttemptMakePropertyPurchaseAuction(winner, _currentBuyIn, name, number);
            EndAuction();
        }
        else
        {
            RoundRecursive();
        }
    }

    /// <summary>
    /// Counts active flags and stops at the second one. For example, flags [false, true, false]
    /// give (true, player 1), and [true, false, true] give (false, player 0).
    /// </summary>
    private (bool, Player2) IsAuctionOver()
    {
        bool isOver = true;
        int totalActive = 0;
        Player2 winningPlayer = null;
        for (int i = 0; i < _currentAuctionPlayerActive.Count; i++)
        {
            if (_currentAuctionPlayerActive[i])
            {
                totalActive++;

                if (totalActive > 1)
                {
                    isOver = false;
                    break;
                }
                else
                {
                    winningPlayer = _currentAuctionPlayers[i];
                }
            }
        }

        return (isOver, winningPlayer);
    }

    private void EndAuction()
    {
        FireAuctionEndedEventObservers();
    }

    [ObserversRpc]
    private void FireAuctionEndedEventObservers()
    {
        AuctionEndedEvent?.Invoke();
    }
}
