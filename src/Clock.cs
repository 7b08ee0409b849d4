/*
 * Counts down registered waits in half-second steps on a coroutine and calls back the Base that
 * registered each one. AddWaiter appends to two static lists that share an index, so a wait and
 * its Base are always added and removed together. AddWaiter also sets the flag that lets the
 * coroutine work. Start creates the lists, so it must run before the first AddWaiter.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Clock : MonoBehaviour {
    private static bool bMonitor;
	private static List<float> fWaiterTime;
    private static List<Base> bBaseCallback;

    // Use this for initialization
    void Start()
    {
        bMonitor = false;
		fWaiterTime = new List<float>();
        bBaseCallback = new List<Base>();
		StartCoroutine(count());
	}
	
	IEnumerator count() {
		while (true) {
            if (bMonitor)
            {
                if (fWaiterTime.Count > 0)
                {
                    for (int i = 0; i < fWaiterTime.Count; i++)
                    {
                        // Each tick takes 0.5 off every wait, so a 10 second wait fires on the
                        // 20th tick and a 0.3 second wait fires on the first.
                        fWaiterTime[i] -= .5f;
                        if (fWaiterTime[i] <= 0)
                        {
                            fWaiterTime.RemoveAt(i);
                            if (bBaseCallback[i] != null)
                            {
                                try
                                {
                                    // An exception from the callback is dropped, so the remaining
                                    // waits still count down.
                                    bBaseCallback[i].ClockCallback();
                                } catch { }
                            }
                            bBaseCallback.RemoveAt(i);
                            // The next waiter has moved into index i, so it is counted this tick too.
                            i--;
                        }
                    }
                }
                else
                {
                    // With nothing queued, the coroutine idles until AddWaiter sets the flag
                    // again.
                    bMonitor = false;
                }
            }
			yield return new WaitForSeconds(.5f);
		}
	}

	public static void AddWaiter(float WaitTime, Base bBase = null) {
        bMonitor = true;
        fWaiterTime.Add(WaitTime);
        bBaseCallback.Add(bBase);
	}
}
