/*
 * Wraps one base object and its angle, finds Surface-tagged colliders within 10 units of it, and
 * runs a timed ready cycle. ReadyUp clears bReady, sets bProcessing, reports not ready through
 * BaseSync and queues the base on Clock. When the wait runs out, Clock calls ClockCallback, which
 * reverses both flags, calls TheInstatiator.Create at the base position and reports ready.
 */
using UnityEngine;
using System.Collections.Generic;

public class Base
{
    public GameObject HealthBar;
    public GameObject SelectView;
    public bool bReady, bProcessing;

    public GameObject BaseObj { get; set; }
    public float BaseAngle { get; set; }

    public List<int> GetNearbySurface()
    {
        Collider[] objects = Physics.OverlapSphere(BaseObj.transform.position, 10);
        List<int> surface = new List<int>();

        for (int i = 0; i < objects.Length; i++)
        {
            if (objects[i].gameObject.tag == "Surface")
            {
                // An object with several colliders in range is added once per collider.
                surface.Add(objects[i].gameObject.GetInstanceID());
            }
        }

        return surface;
    }

    public void HealthBarOn(bool Toggle)
    {
        HealthBar.GetComponent<Renderer>().enabled = Toggle;
    }

    public void SelectViewOn(bool Toggle)
    {
        if (BaseObj.GetComponentInChildren<Animator>() != null)
            BaseObj.GetComponentInChildren<Animator>().SetBool("bState", Toggle);
    }

    public void ReadyUp(float fTimer)
    {
        bProcessing = true;
        bReady = false;
        Clock.AddWaiter(fTimer, this);
        BaseObj.GetComponent<BaseSync>().ChangeReady(false);
    }

    public void ClockCallback()
    {
        bProcessing = false;
        bReady = true;
        UnityEngine.Camera.main.gameObject.GetComponent<TheInstatiator>().Create(BaseObj.transform.position);
        BaseObj.GetComponent<BaseSync>().ChangeReady(true);
    }
}
