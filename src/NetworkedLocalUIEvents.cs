using System;
using FishNet.Connection;
using FishNet.Object;

/// <summary>
/// The bridge between each player's local UI and the server: the UI's requests reach GameManager2 on the server,
/// and the server's answers come back as client events.
/// </summary>
public class NetworkedLocalUIEvents : NetworkBehaviour
{
    private static NetworkedLocalUIEvents instance;

    public static Action<string, float> SpawnPopupEvent;
    public static Action<bool> HandleAttemptPurchaseEvent;
    public static Action<Player2, Property> PlayerPropertyOwnershipEvent;
    public static Action EnableRollEvent;
    public static Action EnableWaitForEndTurnEvent;
    public static Action<int> EnablePropertyCardFromTransformEvent;

    public override void Awake()
    {
        base.Awake();

        instance = this;
    }

    #region Server to clients

    public static void InvokeSpawnPopupEventAllPlayers(string text, float seconds)
    {
        instance.SpawnPopupServer(text, seconds);
    }

    [ServerRpc(RequireOwnership = false)]
    private void SpawnPopupServer(string text, float seconds)
    {
        SpawnPopupObservers(text, seconds);
    }

    [ObserversRpc]
    private void SpawnPopupObservers(string text, float seconds)
    {
        SpawnPopupEvent?.Invoke(text, seconds);
    }

    public static void InvokePlayerPropertyOwnershipEvent(Player2 player, Property property)
    {
        instance.PlayerPropertyOwnershipServer(player, property);
    }

    [ServerRpc(RequireOwnership = false)]
    private void PlayerPropertyOwnershipServer(Player2 player, Property property)
    {
        PlayerPropertyOwnershipObservers(player, property);
    }

    [ObserversRpc]
    private void PlayerPropertyOwnershipObservers(Player2 player, Property property)
    {
        PlayerPropertyOwnershipEvent?.Invoke(player, property);
    }

    public static void InvokeHandleAttemptPurchaseEvent(NetworkConnection conn, bool result)
    {
        instance.HandleAttemptPurchaseTarget(conn, result);
    }

    [TargetRpc]
    private void HandleAttemptPurchaseTarget(NetworkConnection conn, bool result)
    {
        HandleAttemptPurchaseEvent?.Invoke(result);
    }

    public static void ReadyForWaitEndTurnEventClient(NetworkConnection conn)
    {
        instance.ReadyForWaitEndTurnServer(conn);
    }

    [ServerRpc(RequireOwnership = false)]
    private void ReadyForWaitEndTurnServer(NetworkConnection conn)
    {
        EnableWaitForEndTurnTarget(conn);
    }

    [TargetRpc]
    private void EnableWaitForEndTurnTarget(NetworkConnection conn)
    {
        EnableWaitForEndTurnEvent?.Invoke();
    }

    public static void EnableRollEventClient(NetworkConnection conn)
    {
        instance.EnableRollTarget(conn);
    }

    [TargetRpc]
    private void EnableRollTarget(NetworkConnection conn)
    {
        EnableRollEvent?.Invoke();
    }

    public static void EnablePropertyCardFromTransformEventClient(NetworkConnection conn, int spot)
    {
        instance.EnablePropertyCardFromTransformTarget(conn, spot);
    }

    [TargetRpc]
    private void EnablePropertyCardFromTransformTarget(NetworkConnection conn, int spot)
    {
        EnablePropertyCardFromTransformEvent?.Invoke(spot);
    }

    #endregion

    #region Clients to server

    public static void InvokeHandleRollEvent(float force)
    {
        instance.HandleRollServer(force);
    }

    [ServerRpc(RequireOwnership = false)]
    private void HandleRollServer(float force)
    {
        GameManager2.HandleRoll(force);
    }

    public static void InvokeHandleForceRollEvent(int spaces)
    {
        instance.HandleForceRollServer(spaces);
    }

    [ServerRpc(RequireOwnership = false)]
    private void HandleForceRollServer(int spaces)
    {
        GameManager2.HandleForceRoll(spaces);
    }

    public static void InvokeHandleEndTurnEvent()
    {
        instance.HandleEndTurnServer();
    }

    [ServerRpc(RequireOwnership = false)]
    private void HandleEndTurnServer()
    {
        GameManager2.HandleEndTurn();
    }

    #endregion
}
