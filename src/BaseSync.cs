/*
 * Keeps a base's tint and ready state in step across the network. The server sets the colour or
 * ready SyncVars, and their hooks then update each client. The colour goes to child renderers, and
 * ready drives a red or green sprite glow.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class BaseSync : NetworkBehaviour
{

    [SyncVar(hook = "OnColourChange")]
    public Vector3 colour;

    public void changeColour(Vector3 colour)
    {
        this.colour = colour;
    }

    public void OnColourChange(Vector3 colour)
    {
        for (int i = 0; i < gameObject.transform.childCount; i++)
        {
            // Children tagged BaseTouch keep their colour. Each other child gets the vector as RGB
            // on the first Renderer found in it or below it.
            if (gameObject.transform.GetChild(i).gameObject.tag != "BaseTouch")
            {
                gameObject.transform.GetChild(i).GetComponentInChildren<Renderer>().material.color = new Color(colour.x, colour.y, colour.z);
            }
        }
    }

    [SyncVar(hook = "OnGlowChange")]
    public bool ready = true;

    public void ChangeReady(bool toggle)
    {
        ready = toggle;
    }

    //glowing colour change animation
    public void OnGlowChange(bool toggle)
    {
        // False shows red. True first calls Create at the base's position and then shows green.
        if (toggle == false)
        {
            StartCoroutine(colourChange(new Color(1, 0, 0)));
        }
        else
        {
            Camera.main.gameObject.GetComponent<TheInstatiator>().Create(gameObject.transform.position);
            StartCoroutine(colourChange(new Color(0, 1, 0)));
        }
    }

    IEnumerator colourChange(Color col)
    {
        // Polls every 0.1 seconds until a SpriteRenderer exists under the object, so a glow set
        // before the sprite appears is still applied.
        while (gameObject.GetComponentInChildren<SpriteRenderer>() == null)
        {
            yield return new WaitForSeconds(0.1f);
        }
        gameObject.GetComponentInChildren<SpriteRenderer>().color = col;
    }
}
