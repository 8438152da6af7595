using System;
using System.Collections;
using System.Collections.Generic;
using FishNet.Object;
using UnityEngine;

/// <summary>
/// The turn loop: each player in turn rolls (or force rolls), moves round the 40 spots, lands, and ends the turn.
/// </summary>
public class GameManager2 : NetworkBehaviour
{
    private static GameManager2 instance;

    public static GameObject BoardPlane;
    public static GameObject PropertiesGameObjectsContainer;

    public static Action<List<Player2>> OnGameStarted;

    [SerializeField] private GameObject boardPlane;
    [SerializeField] private GameObject propertiesGameObjectsContainer;
    [SerializeField] private List<Dice> dice = new List<Dice>();
    [SerializeField] private float diceSettleSeconds = 2f;

    private int _currentPlayerIndex = 0;
    private int _lastRoll = 0;

    public override void Awake()
    {
        base.Awake();

        instance = this;
        BoardPlane = boardPlane;
        PropertiesGameObjectsContainer = propertiesGameObjectsContainer;
    }

    public static Player2 GetCurrentPlayer()
    {
        return PlayerManager2.GetPlayers()[instance._currentPlayerIndex];
    }

    public static int GetLastRoll()
    {
        return instance._lastRoll;
    }

    public static void StartGameTEMP()
    {
        instance.StartGameServer();
    }

    [ServerRpc(RequireOwnership = false)]
    private void StartGameServer()
    {
        _currentPlayerIndex = 0;
        StartGameObservers(new List<Player2>(PlayerManager2.GetPlayers()));
        StartTurn();
    }

    [ObserversRpc]
    private void StartGameObservers(List<Player2> players)
    {
        OnGameStarted?.Invoke(players);
    }

    private void StartTurn()
    {
        Camera.main.transform.position = BoardPlane.transform.position + GameManager2Constants._rollCameraOffsetFromBoard;
        NetworkedLocalUIEvents.EnableRollEventClient(GetCurrentPlayer().Owner);
    }

    public static void HandleRoll(float force)
    {
        instance.StartCoroutine(instance.RollEnumerator(force));
    }

    private IEnumerator RollEnumerator(float force)
    {
        for (int i = 0; i < dice.Count; i++)
        {
            dice[i].Roll(new Vector2(i * 2f, 0f), force);
        }

        yield return new WaitForSeconds(diceSettleSeconds);

        int total = 0;
        foreach (Dice die in dice)
        {
            total += die.GetTopSideNumber();
        }

        MovePlayer(total);
    }

    public static void HandleForceRoll(int spaces)
    {
        instance.MovePlayer(spaces);
    }

    private void MovePlayer(int spaces)
    {
        Player2 player = GetCurrentPlayer();
        _lastRoll = spaces;

        int spot = player.currentSpot.Value + spaces;
        if (spot >= 40)
        {
            spot %= 40;
            EconomyManager2.AddMoney(player, 200);
        }
        player.currentSpot.Value = spot;

        Transform spotTransform = PropertiesGameObjectsContainer.transform.GetChild(spot);
        player.piece.Value.transform.position = spotTransform.position;
        Camera.main.transform.position = spotTransform.position + GameManager2Constants._cameraOffsetFromPiece;

        NetworkedLocalUIEvents.EnablePropertyCardFromTransformEventClient(player.Owner, spot);

        // Rent (charged by the landed card) and chance or chest draws (RandomCardPanel) end the landing themselves.
        Property property = spotTransform.GetComponent<Property>();
        bool owesRent = property.ownerServerId.Value != -1 && property.ownerServerId.Value != player.serverId.Value;
        if (!owesRent && property.propertyType != "Chance" && property.propertyType != "CommunityChest")
        {
            NetworkedLocalUIEvents.ReadyForWaitEndTurnEventClient(player.Owner);
        }
    }

    public static void HandleOwedPurchaseMade(Player2 player)
    {
        NetworkedLocalUIEvents.ReadyForWaitEndTurnEventClient(player.Owner);
    }

    public static void HandlePropertyPurchased(Property property)
    {
        instance.HandlePropertyPurchasedObservers(property, PlayerManager2.GetPlayerFromServerId(property.ownerServerId.Value).color.Value);
        property.EnablePointLight(1f);
    }

    [ObserversRpc]
    private void HandlePropertyPurchasedObservers(Property property, Color ownerColor)
    {
        property.SetPointLightColor(ownerColor);
    }

    public static void HandleEndTurn()
    {
        instance._currentPlayerIndex = (instance._currentPlayerIndex + 1) % PlayerManager2.GetPlayers().Count;
        instance.StartTurn();
    }
}
