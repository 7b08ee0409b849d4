/*
 * On the server only, this body starts with fInitialSpeed along x and is pulled toward the world
 * origin every half second. On contact with any object carrying CollisionDetect, both objects lose
 * 200 health, and this check is not limited to the server.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Networking;


public class MoonForce : NetworkBehaviour
{
    private float fDistanceFromZero;
    private Rigidbody rb;
    public float fForce;
    private float fDelay = 0.5f; //seconds per force cycle
    public float fInitialSpeed;

    void Start()
    {
        if (NetManager.isServer)
        {
            rb = gameObject.GetComponentInParent<Rigidbody>();
            rb.velocity = new Vector3(fInitialSpeed, 0, 0);
            StartCoroutine(Force());
        }
    }

    IEnumerator Force()
    {
        while (true)
        {
            fDistanceFromZero = Generate.GetDistFromZero(transform.position);

            // E.g. fForce 60000 and water size 50: at distance 100 the pull is 600·0.5 = 300; at
            // distance 40 it is (1500 - 37500)·0.5, pushing outward, less 1000× velocity, also
            // halved.
            if (fDistanceFromZero <= Generate.fWaterSize)
            {
                //weaken counterforce the closer to water it gets
                rb.AddForce(((new Vector3(0, 0, 0) - transform.position).normalized * (fForce / fDistanceFromZero - ((Generate.fWaterSize / fDistanceFromZero) * 30000)) - rb.velocity *1000) * fDelay, ForceMode.Force);
            }
            else
            {
                rb.AddForce((new Vector3(0, 0, 0) - transform.position).normalized * (fForce / fDistanceFromZero) * fDelay, ForceMode.Force);
            }

            yield return new WaitForSeconds(fDelay);
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.GetComponent<CollisionDetect>() != null)
        {
            collision.gameObject.GetComponent<CollisionDetect>().ChangeHealth(-200);
            gameObject.GetComponent<CollisionDetect>().ChangeHealth(-200);
        }
       
    }
}
