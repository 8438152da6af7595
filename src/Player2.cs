/*
 * Networked player record whose FishNet SyncVars hold name, piece, server id (-1 by default),
 * colour, money (1500 at start) and board spot (0); only the owning client registers it with
 * PlayerManager2 on start.
 */
using FishNet.Object;
using FishNet.Object.Synchronizing;
using UnityEngine;

public class Player2 : NetworkBehaviour
{
    public BootstrapPlayer bootstrapPlayer;

    public readonly SyncVar<string> steamDisplayName = new();
    public readonly SyncVar<GameObject> piece = new();
    public readonly SyncVar<int> serverId = new(-1);
    public readonly SyncVar<Color> color = new();
    public readonly SyncVar<int> money = new(1500);
    public readonly SyncVar<int> currentSpot = new(0);

    public override void OnStartClient()
    {
        base.OnStartClient();

        if (IsOwner)
        {
            PlayerManager2.InitializePlayer(this);
        }
    }
}
