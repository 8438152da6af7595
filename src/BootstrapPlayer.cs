using FishNet.Object;
using FishNet.Object.Synchronizing;

// The lobby player; the start gives its name and piece.
public class BootstrapPlayer : NetworkBehaviour
{
    public readonly SyncVar<string> steamDisplayName = new();
    public readonly SyncVar<string> pieceName = new();

    public override void OnStartClient()
    {
        base.OnStartClient();

        if (IsOwner)
        {
            PlayerManager2.InitializePlayerFromSteam(this);
        }
    }
}
