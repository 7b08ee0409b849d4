using UnityEngine;

public class MoneyNotificationTimeToDie : MonoBehaviour
{
    public float fCountdown; // Lifetime in seconds

	// Update is called once per frame
	void Update ()
    { 
        if(fCountdown > 0)
        { fCountdown -= Time.deltaTime; }
        else // Once it has reached the end of it's lifetime...
        {
			// This runs every frame once the lifetime ends, until the notification is removed.
			SideMenuManager.RemoveMoneyNotification(gameObject);
        }
	}
}
