/*
 * On contact, freezes the Rigidbody's rotation and position on every axis so the object stays
 * where it hit, and sets Collided; it needs a Rigidbody on the same object, and nothing here
 * clears the flag.
 */
using UnityEngine;

public class CollisionDetector : MonoBehaviour
{
    public bool Collided { set; get; }

    private void OnCollisionEnter(Collision col)
    {
        GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation |
                                                RigidbodyConstraints.FreezePositionX |
                                                RigidbodyConstraints.FreezePositionY |
                                                RigidbodyConstraints.FreezePositionZ;
        Collided = true;

    }
}
