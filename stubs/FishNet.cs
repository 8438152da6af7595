// Stand-in for the FishNet networking library, as one "hot seat" process that holds the server and every player's
// client: an RPC is a direct call (so a ServerRpc's caller connection parameter stays null), a TargetRpc runs on the
// one screen whatever its connection, a SyncVar reports its changes, and spawning sets the owner and starts each network
// behaviour of the object.
using System.Collections.Generic;
using System.Linq;
using FishNet.Connection;
using FishNet.Managing;
using FishNet.Object;
using UnityEngine;

namespace FishNet
{
    public static class InstanceFinder
    {
        public static ServerManager ServerManager { get; } = new ServerManager();
    }
}

namespace FishNet.Connection
{
    public class NetworkConnection
    {
        public int ClientId { get; }

        public NetworkConnection(int clientId) { ClientId = clientId; }
    }
}

namespace FishNet.Managing
{
    public class ServerManager
    {
        public void Spawn(NetworkObject networkObject, NetworkConnection owner = null) => Spawn(networkObject.gameObject, owner);

        public void Spawn(GameObject gameObject, NetworkConnection owner = null)
        {
            NetworkObject networkObject = gameObject.GetComponent<NetworkObject>();
            if (networkObject != null) { networkObject.Owner = owner; }
            NetworkBehaviour[] behaviours = gameObject.components.OfType<NetworkBehaviour>().ToArray();
            foreach (NetworkBehaviour behaviour in behaviours) { behaviour.OnStartServer(); }
            foreach (NetworkBehaviour behaviour in behaviours) { behaviour.OnStartClient(); }
        }
    }
}

namespace FishNet.Object
{
    public class NetworkObject : MonoBehaviour
    {
        public NetworkConnection Owner { get; internal set; }
    }

    public class NetworkBehaviour : MonoBehaviour
    {
        public NetworkConnection Owner => GetComponent<NetworkObject>()?.Owner;
        /// <summary>
        /// True once any owner is set, unlike FishNet, where IsOwner needs the local client to be
        /// the owner and an unowned object's Owner is an invalid connection rather than null.
        /// </summary>
        public bool IsOwner => Owner != null;
        public ServerManager ServerManager => InstanceFinder.ServerManager;

        public virtual void Awake() { }

        public virtual void OnStartServer() { }

        public virtual void OnStartClient() { }
    }

    [System.AttributeUsage(System.AttributeTargets.Method)]
    public class ServerRpcAttribute : System.Attribute
    {
        public bool RequireOwnership = true;
    }

    [System.AttributeUsage(System.AttributeTargets.Method)]
    public class ObserversRpcAttribute : System.Attribute { }

    [System.AttributeUsage(System.AttributeTargets.Method)]
    public class TargetRpcAttribute : System.Attribute { }
}

namespace FishNet.Object.Synchronizing
{
    public class SyncVar<T>
    {
        private T _value;

        public delegate void OnChanged(T prev, T next, bool asServer);

        public event OnChanged OnChange;

        public SyncVar() { }

        public SyncVar(T value) { _value = value; }

        public T Value
        {
            get => _value;
            set
            {
                if (EqualityComparer<T>.Default.Equals(_value, value)) { return; }
                T prev = _value;
                _value = value;
                // Fires once with asServer true, whereas FishNet also fires it on clients with
                // asServer false.
                OnChange?.Invoke(prev, value, true);
            }
        }

        public static implicit operator T(SyncVar<T> syncVar) => syncVar._value;

        public override string ToString() => _value?.ToString();
    }

    public class SyncList<T> : List<T> { }
}

namespace FishNet.Observing { }
