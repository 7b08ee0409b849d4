/*
 * Network component holding a SurfaceManager in a field marked SyncVar.
 */
using UnityEngine;
using UnityEngine.Networking;

public class WorldInfo : NetworkBehaviour
{
    [SyncVar]
    public SurfaceManager surfaceManager;
}
