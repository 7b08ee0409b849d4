/*
 * Syncs an RGB vector that tints the first child's renderer. OnStartClient applies the current
 * value when a client starts.
 */
using UnityEngine;
using UnityEngine.Networking;

public class MaterialSync : NetworkBehaviour
{
    [SyncVar(hook = "OnChangeColour")]
    public Vector3 rgb;

    public override void OnStartClient()
    {
        OnChangeColour(rgb);
    }

    public void OnChangeColour(Vector3 col)
    {
        gameObject.transform.GetChild(0).GetComponent<Renderer>().material.color = new Color(col.x, col.y, col.z);
    }

    public void ChangeColour(Vector3 col)
    {
        rgb = col;
    }
}
