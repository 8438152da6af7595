/*
 * Registers players on the server in two steps. InitializePlayerFromSteam spawns a Player2 from
 * the template, owned by the bootstrap player's connection. InitializePlayer then spawns the
 * chosen piece on the board and appends the player to the synced Players list. It also derives
 * serverId and colour from the list position and tells the owning client through a target RPC.
 * Once enough players have joined, a single delayed game start is scheduled. The static methods
 * reach the instance stored in Awake.
 */
using System;
using System.Collections.Generic;
using FishNet.Connection;
using FishNet.Object;
using FishNet.Object.Synchronizing;
using UnityEngine;
using UnityEngine.Serialization;

public class PlayerManager2 : NetworkBehaviour {
    private static PlayerManager2 instance;

    public readonly SyncList<Player2> Players = new();
    public static Action<Player2> PlayerInitializedServer;

    // ReSharper disable once InconsistentNaming
    public static SyncList<Player2> GetPlayers() {
        return instance.Players;
    }

    // Hashmap theoretically makes adding more piece cosmetics more scalable
    // Also saves fields in inspector
    [SerializeField] private GameObject catPieceTemplate;
    [SerializeField] private GameObject guyPieceTemplate;
    [SerializeField] private GameObject cookiePieceTemplate;
    [SerializeField] private GameObject skullPieceTemplate;
    [SerializeField] private GameObject nissan370zPieceTemplate;
    [SerializeField] private GameObject dankCatPieceTemplate;
    /// <summary>
    /// Keys must match bootstrapPlayer.pieceName exactly, "Nissan 370z" included. An unknown name
    /// makes the indexer at the spawn step throw KeyNotFoundException.
    /// </summary>
    private Dictionary<string, GameObject> pieceTemplates;

    private void initPieceTemplates() {
        pieceTemplates = new Dictionary<string, GameObject> {
            {"Cat", catPieceTemplate},
            {"Guy", guyPieceTemplate},
            {"Cookie", cookiePieceTemplate},
            {"Skull", skullPieceTemplate},
            {"Nissan 370z", nissan370zPieceTemplate},
            {"Dank Cat", dankCatPieceTemplate}
        };
    }

    [SerializeField] private NetworkObject playerTemplate;

    public override void Awake() {
        base.Awake();
        instance = this;
        initPieceTemplates();
    }

    public static void InitializePlayer(Player2 player) {
        instance.InitializePlayerServer(player);
    }

    public static void InitializePlayerFromSteam(BootstrapPlayer bplr) {
        instance.InitializePlayerFromSteamServer(bplr);
    }

    /// <summary>
    /// RequireOwnership = false lets any client invoke this, and the body runs on the server.
    /// </summary>
    [ServerRpc(RequireOwnership = false)]
    private void InitializePlayerFromSteamServer(BootstrapPlayer bplr) {
        var newPlayer = Instantiate(playerTemplate);
        newPlayer.GetComponent<Player2>().bootstrapPlayer = bplr;
        newPlayer.GetComponent<Player2>().steamDisplayName.Value = bplr.steamDisplayName.Value;
        // Spawning with bplr.Owner gives that client ownership, and player.Owner later routes the
        // target RPC back to it.
        ServerManager.Spawn(newPlayer, bplr.Owner);
    }


    [ServerRpc(RequireOwnership = false)]
    private void InitializePlayerServer(Player2 player) {
        // A repeated call for a player already in the list returns before a second piece is
        // spawned.
        if (Players.Contains(player)) return;

        var piecePosition = GameManager2.BoardPlane.transform;
        Debug.Log(player.bootstrapPlayer.pieceName.Value);
        var pieceNameToSpawn = pieceTemplates[player.bootstrapPlayer.pieceName.Value];
        var pieceToSpawn = Instantiate(pieceNameToSpawn, piecePosition.position, Quaternion.identity);
        ServerManager.Spawn(pieceToSpawn);
        player.piece.Value = pieceToSpawn;
        Players.Add(player);
        // serverId is the player's index in Players, so the first joiner gets 0 and green (index
        // 0) and the second gets 1 and blue. GetPlayerFromServerId reverses this mapping by
        // indexing Players.
        player.serverId.Value = Players.Count - 1;
        player.color.Value = playerColors[Players.Count - 1];
        // A TargetRpc runs only on the given connection, so only the owning client raises
        // PlayerInitializedServer.
        PlayerInitializedServerTarget(player.Owner, player);
        
        // _started makes the countdown and StartGameTEMP happen once, even as more players join.
        if (Players.Count >= MIN_PLAYERS && !_started) {
            _started = true;
            NetworkedLocalUIEvents.InvokeSpawnPopupEventAllPlayers("Starting game in 2 seconds!", 2f);
            StartCoroutine(StartGameTEMPAfter(2f));
        }
    }

    private int MIN_PLAYERS = 1;

    private System.Collections.IEnumerator StartGameTEMPAfter(float sec) {
        yield return new WaitForSeconds(sec);
        GameManager2.StartGameTEMP();
    }

    private bool _started = false;

    [TargetRpc]
    private void PlayerInitializedServerTarget(NetworkConnection conn, Player2 player) {
        PlayerInitializedServer?.Invoke(player);
    }

    private List<Color> playerColors = new() {
        new Color(0f, 1f, 0f),
        new Color(0f, 0f, 1f),
        new Color(1f, 0f, 0f),
        new Color(1f, 0f, 1f),
        new Color(0f, 1f, 1f),
        new Color(1f, 1f, 0f),
        new Color(0f, 0f, 0f),
        new Color(1f, 1f, 1f)
    };

    /// <summary>
    /// Within this class, Players is only appended to, so a serverId stays equal to its list index.
    /// </summary>
    public static Player2 GetPlayerFromServerId(int id) {
        return instance.Players[id];
    }

    public static void PrintPlayers() {
        foreach (var p in instance.Players) { Debug.Log(p); }
    }
}
