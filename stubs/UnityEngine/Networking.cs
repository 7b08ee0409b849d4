// Plain stand-in of Unity's UNET in host mode: server and local client in one process. Commands and Rpcs are
// plain calls (no weaver); SyncVar hooks are called with the new value before the next frame.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Networking.Match;
using UnityEngine.Networking.Types;

namespace UnityEngine.Networking
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SyncVarAttribute : Attribute { public string hook; }
    [AttributeUsage(AttributeTargets.Method)] public class CommandAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Method)] public class ClientRpcAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Method)] public class TargetRpcAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Method)] public class ServerAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Method)] public class ClientAttribute : Attribute { }

    public enum NetworkError { Ok, WrongHost, WrongConnection, WrongChannel, NoResources, BadMessage, Timeout, MessageToLong, WrongOperation, VersionMismatch, CRCMismatch, DNSFailure, UsageError }

    public class NetworkConnection
    {
        public int connectionId;
        public NetworkError lastError = NetworkError.Ok;
        public bool isConnected = true;
    }

    public class NetworkWriter { }
    public class NetworkReader { }

    public class NetworkIdentity : MonoBehaviour
    {
        public NetworkConnection clientAuthorityOwner { get; private set; }
        /// <summary>
        /// Always succeeds here; UNET refuses and returns false when called off the server or when
        /// another connection already owns the object.
        /// </summary>
        public bool AssignClientAuthority(NetworkConnection conn) { clientAuthorityOwner = conn; return true; }
    }

    public class NetworkBehaviour : MonoBehaviour
    {
        static readonly List<NetworkBehaviour> tracked = new List<NetworkBehaviour>();
        static readonly Dictionary<Type, List<KeyValuePair<FieldInfo, MethodInfo>>> hooks = new Dictionary<Type, List<KeyValuePair<FieldInfo, MethodInfo>>>();
        object[] seen;

        public bool isServer { get { return NetworkServer.active; } }
        public bool isClient { get { return NetworkServer.active || NetworkManager.clientActive; } }
        public bool isLocalPlayer { get; internal set; }
        /// <summary>
        /// Always true in this stub; in UNET it is true only on the side that holds authority over
        /// the object.
        /// </summary>
        public bool hasAuthority { get { return true; } }
        public NetworkConnection connectionToClient { get; internal set; }

        public virtual void OnStartServer() { }
        public virtual void OnStartClient() { }
        public virtual bool OnSerialize(NetworkWriter writer, bool initialState) { return false; }
        public virtual void OnDeserialize(NetworkReader reader, bool initialState) { }

        static List<KeyValuePair<FieldInfo, MethodInfo>> Hooks(Type t)
        {
            List<KeyValuePair<FieldInfo, MethodInfo>> list;
            if (hooks.TryGetValue(t, out list)) return list;
            list = new List<KeyValuePair<FieldInfo, MethodInfo>>();
            for (Type s = t; s != typeof(NetworkBehaviour); s = s.BaseType)
                foreach (FieldInfo f in s.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    SyncVarAttribute a = f.GetCustomAttribute<SyncVarAttribute>();
                    if (a != null && a.hook != null) list.Add(new KeyValuePair<FieldInfo, MethodInfo>(f, Engine.Find(t, a.hook)));
                }
            return hooks[t] = list;
        }

        // Taken when the object wakes, so the values it was made with call no hook.
        internal void SnapshotSyncVars()
        {
            List<KeyValuePair<FieldInfo, MethodInfo>> h = Hooks(GetType());
            if (h.Count == 0) return;
            seen = new object[h.Count];
            for (int i = 0; i < h.Count; i++) seen[i] = h[i].Key.GetValue(this);
            tracked.Add(this);
        }

        internal static void DeliverSyncVars()
        {
            tracked.RemoveAll(nb => nb.destroyed);
            foreach (NetworkBehaviour nb in tracked.ToArray())
            {
                List<KeyValuePair<FieldInfo, MethodInfo>> h = Hooks(nb.GetType());
                for (int i = 0; i < h.Count && !nb.destroyed; i++)
                {
                    object now = h[i].Key.GetValue(nb);
                    if (Equals(now, nb.seen[i])) continue;
                    nb.seen[i] = now;
                    // The field already holds the new value when its hook runs here; in UNET a
                    // client's hook is called in place of the assignment and must set the field
                    // itself.
                    try { h[i].Value.Invoke(nb, new[] { now }); }
                    catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
                    nb.seen[i] = h[i].Key.GetValue(nb);
                }
            }
        }

        internal static void StartOnNetwork(GameObject go, bool server)
        {
            foreach (NetworkBehaviour nb in go.GetComponentsInChildren<NetworkBehaviour>(true))
            {
                try
                {
                    if (server) nb.OnStartServer();
                    nb.OnStartClient();
                }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }

    public static class NetworkServer
    {
        public static bool active { get; internal set; }
        internal static readonly List<GameObject> spawned = new List<GameObject>();
        internal static readonly List<NetworkConnection> connectionList = new List<NetworkConnection>();

        internal static void Reset()
        {
            active = false;
            NetworkManager.clientActive = false;
            spawned.Clear();
            connectionList.Clear();
            Match.NetworkMatch.matches.Clear();
        }

        /// <summary>Calls OnStartServer and OnStartClient of the object's NetworkBehaviours, as the host does.</summary>
        public static void Spawn(GameObject obj)
        {
            if (obj == null) return;
            // UNET refuses to spawn while the server is inactive; this stub adds the object anyway
            // and, with the server off, still calls each OnStartClient.
            spawned.Add(obj);
            NetworkBehaviour.StartOnNetwork(obj, active);
        }

        public static void DestroyPlayersForConnection(NetworkConnection conn)
        {
            foreach (GameObject go in spawned.ToArray())
                if (go != null && go.GetComponent<NetworkBehaviour>() != null && go.GetComponent<NetworkBehaviour>().connectionToClient == conn)
                    Object.Destroy(go);
        }
    }

    public static class Utility
    {
        /// <summary>
        /// Empty here; UNET stores the token for that network id.
        /// </summary>
        public static void SetAccessTokenForNetwork(NetworkID netId, NetworkAccessToken accessToken) { }
    }

    /// <summary>Host mode: StartHost starts the server and connects the local client; the player prefab is spawned for it.</summary>
    public class NetworkManager : MonoBehaviour
    {
        public GameObject playerPrefab;
        internal static bool clientActive;
        NetworkConnection localConnection;
        internal MatchInfo hostedMatch;

        public virtual void StartHost()
        {
            NetworkServer.active = true;
            clientActive = true;
            foreach (GameObject go in Engine.Objects())
                if (go.GetComponent<NetworkIdentity>() != null && go.transform.parent == null && !NetworkServer.spawned.Contains(go))
                    NetworkBehaviour.StartOnNetwork(go, true);
            localConnection = new NetworkConnection { connectionId = 0 };
            NetworkServer.connectionList.Add(localConnection);
            OnServerConnect(localConnection);
            AddPlayer(localConnection, true);
        }

        /// <summary>Another player's connection to this host (a client that joined its match).</summary>
        public NetworkConnection ConnectRemote()
        {
            NetworkConnection conn = new NetworkConnection { connectionId = NetworkServer.connectionList.Count };
            NetworkServer.connectionList.Add(conn);
            OnServerConnect(conn);
            AddPlayer(conn, false);
            return conn;
        }

        /// <summary>A connection dropping, with the error it dropped with.</summary>
        public void DisconnectRemote(NetworkConnection conn, NetworkError error)
        {
            conn.lastError = error;
            conn.isConnected = false;
            NetworkServer.connectionList.Remove(conn);
            OnServerDisconnect(conn);
        }

        void AddPlayer(NetworkConnection conn, bool local)
        {
            if (playerPrefab == null) return;
            GameObject player = Instantiate(playerPrefab, Vector3.zero, Quaternion.identity);
            foreach (NetworkBehaviour nb in player.GetComponentsInChildren<NetworkBehaviour>(true))
            {
                nb.isLocalPlayer = local;
                nb.connectionToClient = conn;
            }
            NetworkServer.Spawn(player);
        }

        public virtual void StopHost()
        {
            NetworkServer.active = false;
            clientActive = false;
            foreach (GameObject go in NetworkServer.spawned) Destroy(go);
            NetworkServer.spawned.Clear();
            NetworkServer.connectionList.Clear();
            // A host's match closes with it, as UNET destroys it when the server stops.
            if (hostedMatch != null) NetworkMatch.matches.RemoveAll(m => m.id == hostedMatch.networkId);
            hostedMatch = null;
        }

        public NetworkClient client;

        public virtual NetworkClient StartClient(MatchInfo info)
        {
            // The match info is ignored and nothing is connected; UNET's StartClient with a match
            // info connects through the relay.
            clientActive = true;
            return client = new NetworkClient { connection = new NetworkConnection() };
        }

        /// <summary>The host this client joined drops it, with the error it dropped with.</summary>
        public void ClientDisconnected(NetworkError error)
        {
            NetworkConnection conn = client != null ? client.connection : new NetworkConnection();
            conn.lastError = error;
            conn.isConnected = false;
            OnClientDisconnect(conn);
        }
        public virtual void StopClient() { clientActive = false; }

        /// <summary>
        /// Empty here; UNET's NetworkManager destroys its matchmaker component.
        /// </summary>
        public void StopMatchMaker() { }

        public virtual void OnServerConnect(NetworkConnection conn) { }
        public virtual void OnServerDisconnect(NetworkConnection conn) { NetworkServer.DestroyPlayersForConnection(conn); }
        public virtual void OnClientDisconnect(NetworkConnection conn) { StopClient(); }
        public virtual void OnMatchCreate(bool success, string extendedInfo, MatchInfo matchInfo)
        {
            if (!success) return;
            hostedMatch = matchInfo;
            StartHost();
        }
        public virtual void OnMatchJoined(bool success, string extendedInfo, MatchInfo matchInfo)
        {
            if (success) StartClient(matchInfo);
        }
    }

    public class NetworkClient
    {
        public NetworkConnection connection;
    }
}

namespace UnityEngine.Networking.NetworkSystem
{
    // Holds the namespace the game imports; nothing of it is called.
    internal static class Placeholder { }
}

namespace UnityEngine.Networking.Types
{
    public enum NetworkID : ulong { Invalid = ulong.MaxValue }
    public class NetworkAccessToken
    {
        public byte[] array = new byte[64];
    }
}
