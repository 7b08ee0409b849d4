/*
 * Tints this object's SpriteRenderer material from a synced colour vector. The server sets colour,
 * and the hook applies it on each client.
 */
using UnityEngine;
using UnityEngine.Networking;

public class SelectSync : NetworkBehaviour
{

    [SyncVar(hook = "OnColourChange")]
    public Vector3 colour;

    public void changeColour(Vector3 colour)
    {
        this.colour = colour;
    }

    public void OnColourChange(Vector3 colour)
    {
        gameObject.GetComponent<SpriteRenderer>().material.color = new Color(colour.x, colour.y, colour.z);

    }
}
