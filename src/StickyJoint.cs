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
            // The new joints are set up, not joints either object already carries.
            FixedJoint joint = gameObject.AddComponent<FixedJoint>();
            // If the other object has no Rigidbody, connectedBody becomes null. The joint then
            // fixes this body in world space.
            joint.connectedBody = col.gameObject.GetComponent<Rigidbody>();
            joint.enablePreprocessing = false;
            joint.breakForce = fBreakForce;
            // The reverse joint means either side can break its joint separately at fBreakForce.
            // Static scenery gets none, as a joint would give it a Rigidbody of its own.
            if (col.gameObject.GetComponent<Rigidbody>() != null)
            {
                joint = col.gameObject.AddComponent<FixedJoint>();
                joint.connectedBody = gameObject.GetComponent<Rigidbody>();
                joint.enablePreprocessing = false;
                joint.breakForce = fBreakForce;
            }
        }
    }
}
