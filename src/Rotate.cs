/*
 * Animates the object in one of two ways, chosen once in Start: a pulse or a spin about z. The
 * pulse swings the z scale between its starting value plus and minus fZMaxEnlargement. Both run as
 * coroutines that step every fDelay seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Rotate : MonoBehaviour {
    public float fRotateSpeed, fMaxEnlargement, fEnlargementSpeed, fZMaxEnlargement, fZEnlargementSpeed;
    private float fZCurrentESpeed;
    private Vector3 vOrigSize;
    private bool bZFlip = true;
    public float fDelay = .1f;
    public bool bPulsate = true;

    // Use this for initialization
    void Start () {
        vOrigSize = transform.localScale;
        if (bPulsate)
        {
            StartCoroutine(Pulsate());
        }
        else
            StartCoroutine(RotateCo());
	}
    IEnumerator RotateCo()
    {
        while (true)
        {
            // Turning fRotateSpeed times fDelay degrees every fDelay seconds gives about
            // fRotateSpeed degrees per second.
            gameObject.transform.Rotate(0, 0, fRotateSpeed * fDelay);
            yield return new WaitForSeconds(fDelay);
        }
    }

    IEnumerator Pulsate()
    {
        while(true)
        {
        if (bZFlip)
            {
                // With d the offset from the original z, M the maximum and E the speed setting,
                // this works out to E·M / (2(d + 2M)). With M = 1 and E = 1 that is 0.5 at the
                // bottom, 0.25 in the middle and about 0.17 at the top, so the pulse slows as it
                // grows.
                fZCurrentESpeed = (1 / ((transform.localScale.z - vOrigSize.z + fZMaxEnlargement * 2) / fZMaxEnlargement * 2)) * fZEnlargementSpeed;
                if (vOrigSize.z + fZMaxEnlargement > transform.localScale.z + fZCurrentESpeed * fDelay)
                    transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y,
                        transform.localScale.z + fZCurrentESpeed * fDelay);
                else
                {
                    // A step that would pass the bound is replaced by the bound itself, and then
                    // the direction flips.
                    transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y, vOrigSize.z + fZMaxEnlargement);
                    bZFlip = false;
                }
            }
            else
            {
            fZCurrentESpeed = (1 / ((transform.localScale.z - vOrigSize.z + fZMaxEnlargement * 2) / fZMaxEnlargement * 2)) * fZEnlargementSpeed;
            if (vOrigSize.z - fZMaxEnlargement < transform.localScale.z - fZCurrentESpeed * fDelay)
                transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y,
                    transform.localScale.z - fZCurrentESpeed * fDelay);
            else
                {
                    transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y, vOrigSize.z - fZMaxEnlargement);
                    bZFlip = true;
                }
            }
        yield return new WaitForSeconds(fDelay);
        }
    }
}
