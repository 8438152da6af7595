/*
 * Fills the HUD's pre-placed player cards. Slot 0 becomes the local player's card when
 * PlayerInitializedServer fires. OnGameStarted stores the player list and fills the other slots,
 * but defers that work until the local card exists if it is not there yet. Each property-ownership
 * event recolours one property cell on every card. The two parallel lists tie each card to its
 * player by shared index.
 */
using System.Collections.Generic;
using FishNet.Object.Synchronizing;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

#nullable enable
public class LocalHUDManager : MonoBehaviour
{
    [SerializeField] private Transform playerCardsContainer;
    /// <summary>
    /// Parallel to gameObjectPlayerCardPlayers: index j in both lists refers to the same player,
    /// and OnPlayerOwnsProperty depends on that pairing.
    /// </summary>
    List<GameObject> playerCards = new List<GameObject>();
    List<Player2> gameObjectPlayerCardPlayers = new List<Player2>();

    [SerializeField] private Color otherPlayerOwnsPropertyColor;
    [SerializeField] private Color unownedPropertyColor;

    void Awake()
    {
        PlayerManager2.PlayerInitializedServer += InitOwnPlayerCard;
        GameManager2.OnGameStarted += OnGameStarted;
        NetworkedLocalUIEvents.PlayerPropertyOwnershipEvent += OnPlayerOwnsProperty;
    }

    void OnDestroy()
    {
        PlayerManager2.PlayerInitializedServer -= InitOwnPlayerCard;
        GameManager2.OnGameStarted -= OnGameStarted;
        NetworkedLocalUIEvents.PlayerPropertyOwnershipEvent -= OnPlayerOwnsProperty;
    }

    private Player2? localPlayer;
    private GameObject? localPlayerCard;

    /// <summary>
    /// Cards are not instantiated: this activates the existing child at transformIndex, writes the
    /// name, colour and money, and resets every property cell to the unowned colour. The cell grid
    /// is PlayerPropertiesPanel, then child 0, then child 0, whose children are columns holding
    /// pieces.
    /// </summary>
    private GameObject InitPlayerCard(int transformIndex, Player2 player)
    {
        Transform playerCard = playerCardsContainer.GetChild(transformIndex);
        playerCard.gameObject.SetActive(true);

        TMP_Text playerNameText = playerCard.Find("PlayerNameText").gameObject.GetComponent<TMP_Text>();
        TMP_Text playerMoneyText = playerCard.Find("PlayerMoneyText").gameObject.GetComponent<TMP_Text>();
        playerNameText.text = player.steamDisplayName.Value;
        playerNameText.color = player.color.Value;
        playerMoneyText.text = "$" + player.money.Value;
        var playerPropertiesPanel = playerCard.Find("PlayerPropertiesPanel").transform.GetChild(0).GetChild(0);
        foreach (Transform propertyColumn in playerPropertiesPanel.transform)
        {
            foreach (Transform propertyPiece in propertyColumn)
            {
                var img = propertyPiece.gameObject.GetComponent<Image>();
                img.color = unownedPropertyColor;
            }
        }
        // Keeps the money text in step with each synced change, for example a change from 1500 to
        // 1300 shows "$1300".
        player.money.OnChange += (prev, next, fromServer) => {
            playerMoneyText.text = "$" + next;
        };

        return playerCard.gameObject;
    }
    
    private bool _setOtherPlayerCardsQueued = false;

    private void InitOwnPlayerCard(Player2 player)
    {
        localPlayer = player;
        localPlayerCard = InitPlayerCard(0, player);

        // OnGameStarted may arrive before the local card exists. This flag lets the deferred card
        // creation run right after slot 0 is filled.
        if (_setOtherPlayerCardsQueued)
        {
            _setOtherPlayerCardsQueued = false;
            Debug.Log("Handling CreateAllPlayerCards now since it was queued.");
            CreateAllPlayerCards();
        }
    }

    private List<Player2>? _queuedPlayerList = null;

    private void OnGameStarted(List<Player2> Players)
    {
        // The list is stored even when creation is deferred, because CreateAllPlayerCards reads it
        // later.
        _queuedPlayerList = Players;
        if (localPlayer == null)
        {
            Debug.Log("Tried creating other Player's cards before self card was created.");
            Debug.Log("Queueing CreateAllPlayerCards for after InitOwnPlayerCard is called.");
            _setOtherPlayerCardsQueued = true;
            return;
        }
        CreateAllPlayerCards();
    }
    
    private void CreateAllPlayerCards()
    {
        // Only non-local players advance the offset, so they take slots 1, 2 and so on. For a list
        // [A, Local, B], A fills slot 1, Local reuses slot 0 and B fills slot 2, while playerCards
        // keeps the list order.
        int playerCardsOffset = 0;
        for (int i = 0; i < _queuedPlayerList.Count; i++)
        {
            var player = _queuedPlayerList[i];
            if (player == localPlayer)
            {
                Debug.Log(player.color.Value);
                // The local name colour is set again from the current synced value, since the card
                // was filled earlier in InitOwnPlayerCard.
                var localPlayerName = localPlayerCard.transform.Find("PlayerNameText")
                    .gameObject.GetComponent<TMP_Text>();
                localPlayerName.color = player.color.Value;
                playerCards.Add(localPlayerCard);
                gameObjectPlayerCardPlayers.Add(player);
                continue; // We don't need to instantiate player card for self because it's already spawned.
            }
            playerCardsOffset += 1;
            GameObject newPlayerCard = InitPlayerCard(playerCardsOffset, _queuedPlayerList[i]);
            playerCards.Add(newPlayerCard);
            gameObjectPlayerCardPlayers.Add(player);
        }
    }
    
    private void OnPlayerOwnsProperty(Player2 player, Property property)
    {
        var propertyType = property.propertyType;
        // The cell index is the last character of the transform name, so "Red2" gives 2. This
        // reads one digit only.
        var propertyIndex = int.Parse(property.transform.name[property.transform.name.Length - 1].ToString());

        Color uiPropertyColor;

        // Utilities show white and railroads black, and their columns are "UtilityColumnPanel" and
        // "RailroadColumnPanel". Colour properties take their colour from ColorDict and switch the
        // column prefix to PropertyColor, for example "RedColumnPanel".
        if (property.propertyType == "Utility") uiPropertyColor = new Color(1f, 1f, 1f, 1f);
        else if (property.propertyType == "Railroad") uiPropertyColor = new Color(0f, 0f, 0f, 1f);
        else
        {
            var cProperty = property as ColorProperty;
            uiPropertyColor = ColorCardPanel2.ColorDict[cProperty.PropertyColor];
            propertyType = cProperty.PropertyColor;
        }
        
        // The same cell is marked on every card: the owner's card shows the property colour, and
        // every other card shows otherPlayerOwnsPropertyColor.
        for (var j = 0; j < playerCards.Count; j++)
        {
            var currentPlayerCardPlayer = gameObjectPlayerCardPlayers[j];
            var uiPlayerProperty = playerCards[j].transform.Find("PlayerPropertiesPanel").GetChild(0).GetChild(0)
                .Find(propertyType + "ColumnPanel").GetChild(propertyIndex).gameObject;
            if (player == currentPlayerCardPlayer)
            {
                uiPlayerProperty.GetComponent<Image>().color = uiPropertyColor;
                continue;
            }
            uiPlayerProperty.GetComponent<Image>().color = otherPlayerOwnsPropertyColor;
        }
    }
}
