using UnityEngine;

/// <summary>
/// Welds this body to the first non-missile object it touches, using a breakable joint on each
/// side.
/// </summary>
public class StickyJoint : MonoBehaviour
{

    bool bRigidized = false;
    public float fBreakForce;


    private void OnCollisionEnter(Collision col)
    {
        // The flag limits this to one joint pair for the whole lifetime.
        if (bRigidized == false && col.gameObject.tag != "Missile")
        {
            bRigidized = true;

            //creates a joint and sets connector and break force - enabling preprocess is set to false as it causes a lot of weird behaviour with the ships from testing//
            gameObject.AddComponent<FixedJoint>();
            // If the other object has no Rigidbody, connectedBody becomes null. The joint then
            // fixes this body in world space.
            gameObject.GetComponent<FixedJoint>().connectedBody = col.gameObject.GetComponent<Rigidbody>();
            gameObject.GetComponent<FixedJoint>().enablePreprocessing = false;
            gameObject.GetComponent<FixedJoint>().breakForce = fBreakForce;
            // The reverse joint means either side can break its joint separately at fBreakForce.
            col.gameObject.AddComponent<FixedJoint>();
            col.gameObject.GetComponent<FixedJoint>().connectedBody = gameObject.GetComponent<Rigidbody>();
            col.gameObject.GetComponent<FixedJoint>().enablePreprocessing = false;
            col.gameObject.GetComponent<FixedJoint>().breakForce = fBreakForce;
        }
    }
}
