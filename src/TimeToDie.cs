using UnityEngine;

/// <summary>
/// Waits fCountDown seconds, then shrinks by fShrinkSpeed per second until the next frame would
/// reach zero scale, and then destroys the object.
/// </summary>
public class TimeToDie : MonoBehaviour
{
    public float fCountDown;
    public float fShrinkSpeed;

    // Update is called once per frame
    void Update()
    {
        fCountDown -= Time.deltaTime;
        if (fCountDown <= 0)
        {
            // The check looks at the local scale it subtracts from.
            if (transform.localScale.x - fShrinkSpeed * Time.deltaTime > 0)//shrink for as long as it hasnt reached 0//
            {
                transform.localScale = new Vector3(transform.localScale.x - fShrinkSpeed * Time.deltaTime, transform.localScale.y - fShrinkSpeed * Time.deltaTime, transform.localScale.z - fShrinkSpeed * Time.deltaTime);
            }
            else//then destroy the object//
            {
                Destroy(gameObject);
            }
        }
    }
}
