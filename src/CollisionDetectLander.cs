/*
 * Records that a collision occurred and which object was hit most recently.
 */
using UnityEngine;

public class CollisionDetectLander : MonoBehaviour
{
    public bool Collided { set; get; }
    public GameObject ColObj { set; get;}
    private void OnCollisionEnter(Collision col)
    {
        Collided = true;
        ColObj = col.gameObject;

    }
}
