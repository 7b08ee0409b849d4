/*
 * Steers one rocket on a 0.3-second tick for 20 seconds and then blows it up. Each tick it
 * compares the rocket's angle to fWorldAngleTarget; when the rocket ends up on the other side than
 * at Start, InPosition raises drag, asks the AITeam on the main camera to set its end action, and
 * latches bInPos. Below fDesiredAltitude it adds radial thrust, and on every tick Stabilize
 * applies torque toward a heading offset by fSetAngle.
 */
using System.Collections;
using UnityEngine;

public class Controller : MonoBehaviour
{
    float fCentreAngle;
    /// <summary>
    /// Each read recomputes the relative rotation and caches it in fCentreAngle; UpdateControl
    /// reads the cache directly, so its side test uses the value from the previous Stabilize call
    /// or from Start.
    /// </summary>
    public float fLiveCentreAngle { get
        {
            fCentreAngle = CameraParentManager.GetRelativeRotation(this.gameObject);
            return fCentreAngle;
        } set
        {
            fCentreAngle = value;
        }
    }
    public int iRocketID;
    public float fWorldAngleTarget;

    /// <summary>
    /// Counts down from 0.4 by fDelay once in position, so the end action first runs on the second
    /// tick (0.1, then -0.2) and on every tick after.
    /// </summary>
    float fCountDown = 0.4f;
    /// <summary>
    /// Seconds of flight before BlowUp, reduced by fDelay each tick, which gives 67 ticks.
    /// </summary>
    float fLifeTime = 20;
    float fDelay = 0.3f;

    /// <summary>
    /// Side of fWorldAngleTarget recorded at Start; a change of side triggers InPosition once.
    /// </summary>
    bool bSideIndicator;
    bool bInPos;
    public int iAction;

    bool bDec;

    float fZeroAngle;
    float fCurrentAngle;
    public float fSetAngle;
    public float fMaxThrust;
    public float fMaxTorque;
    float fAdjustAngle;

    Forces fForcesScript;
    Rigidbody rRigidBody;
    ParticleSystem ThrustParticles;

    public float fMass;
    public float fWeight;
    float fVDrag;
    float fTorqueRatio;

    float fDifferenceBeforeTotal;

    float Weight;
    float tempForce;

    float fAverageDecGrav;
    float fTargetInitialVel;
    float DistanceToX;
    float DistanceToXincVel;

    public float fDesiredAltitude;
    float fDistanceFromZero;

    // Use this for initialization
    void Start()
    {
        fForcesScript = this.gameObject.GetComponent<Forces>();
        rRigidBody = this.gameObject.GetComponent<Rigidbody>();
        // Heading reference taken at spawn and subtracted in Stabilize.
        fZeroAngle = 360 - CameraParentManager.GetRelativeRotation(this.gameObject);
        rRigidBody.angularDrag = 5;

        fAdjustAngle = 0;
        if (IsWithinBounds(360 - fLiveCentreAngle, fWorldAngleTarget))
        {
            bSideIndicator = true;
        }
        else
        {
            bSideIndicator = false;
        }
        // Original drag, kept so Decelerate can restore it.
        fVDrag = rRigidBody.drag;
        ThrustParticles = this.gameObject.GetComponentInChildren<ParticleSystem>();

        StartCoroutine(UpdateControl());
    }

    IEnumerator UpdateControl()
    {
        while (fLifeTime > 0)
        {
            if (bInPos)
            {
                fCountDown -= fDelay;
                if (fCountDown < 0)
                {
                    // Action 0 only restores drag if it is still raised; action 1 starts a new
                    // Release coroutine each tick; action 2 flips drag between 5 and the original
                    // every tick, because InPosition has already set bDec.
                    switch (iAction)
                    { // 0 = Rocket, 1 = Bomber, 2 = Lander
                        case 0:
                            Decelerate(false);
                            break;
                        case 1:
                            StartCoroutine(this.gameObject.GetComponent<BomberTrigger>().Release());
                            break;
                        case 2:
                            Decelerate(true);
                            break;
                        default:
                            break;
                    }
                }
            }

            fDistanceFromZero = Generate.GetDistFromZero(transform.position);

            if (IsWithinBounds(360 - fCentreAngle, fWorldAngleTarget))
            {
                fAdjustAngle = fSetAngle * -1;
                if (bSideIndicator == false && bInPos == false)
                {
                    InPosition();
                }
            }
            else
            {
                fAdjustAngle = fSetAngle;
                if (bSideIndicator == true && bInPos == false)
                {
                    InPosition();
                }
            }
            // After InPosition the desired altitude is 0, so this branch is never taken again and
            // the particles stop.
            if (fDistanceFromZero < fDesiredAltitude)
            {
                ThrustStabilize();
                Stabilize();
                if (ThrustParticles.isPlaying == false)
                    ThrustParticles.Play();
            }
            else
            {
                Stabilize();
                if (ThrustParticles.isPlaying == true)
                    ThrustParticles.Stop();
            }

            fLifeTime -= fDelay;
            yield return new WaitForSeconds(fDelay);
        }
        this.gameObject.GetComponent<MissileDetection>().BlowUp();
    }

    /// <summary>
    /// Undoes the flip Unity's Euler readback can give when z is exactly 180: x 30 becomes 150 and
    /// x 300 becomes 240; other values pass through.
    /// </summary>
    float GetRealXAxis(Vector3 rotation)
    {
        if (rotation.z == 180)
        {
            if (rotation.x < 90)
            {
                return 90 - rotation.x + 90;
            }
            else if (rotation.x > 270)
            {
                return 360 - rotation.x + 180;
            }
        }
        return rotation.x;
    }

    void Stabilize()
    {
        fCurrentAngle = MaintainAngleBounds(360 - fLiveCentreAngle - fZeroAngle + fAdjustAngle);
        // Torque scales with the gap to the target heading: current 100 and target 40 give (360 -
        // 60) / 360, about 0.83; IsWithinBounds picks the sign.
        fTorqueRatio = (360 - SwitchToPos(MaintainAngleBounds(540 - GetRealXAxis(transform.eulerAngles)) - fCurrentAngle)) / 360;
        if (IsWithinBounds(MaintainAngleBounds(540 - GetRealXAxis(transform.eulerAngles)), fCurrentAngle))
        {
            rRigidBody.AddTorque((new Vector3(0, 0, 1) * -fMaxTorque) * fTorqueRatio * fDelay);
        }
        else
        {
            rRigidBody.AddTorque((new Vector3(0, 0, 1) * fMaxTorque) * fTorqueRatio * fDelay);
        }
    }

    /// <summary>
    /// Mirrors both angles, then reports which side targetAngle lies on: (40, 10) returns true and
    /// (10, 40) false. It also overwrites fDifferenceBeforeTotal.
    /// </summary>
    bool IsWithinBounds(float myAngle, float targetAngle)
    {
        myAngle = 360 - myAngle;
        targetAngle = 360 - targetAngle;
        fDifferenceBeforeTotal = 360 - myAngle;
        if ((fDifferenceBeforeTotal < 180 && (targetAngle <= 360 && targetAngle > myAngle)) || MaintainAngleBoundsNorm(myAngle, 180) > targetAngle)
        {
            if (MaintainAngleBoundsNorm(myAngle) < targetAngle || 360 - MaintainAngleBoundsNorm(myAngle) + targetAngle < 180)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// With true it raises drag to 5 only when not already raised; any call while raised restores
    /// the saved drag instead.
    /// </summary>
    void Decelerate(bool toggle)
    {
        if (toggle == true && bDec == false)
        {
            bDec = true;
            rRigidBody.drag = 5;
        }
        else if (bDec == true)
        {
            bDec = false;
            rRigidBody.drag = fVDrag;
        }
    }

    void ThrustStabilize()
    {
        Weight = -GetWeight(transform.position).magnitude;
        tempForce = 0;

        // Averages the current weight, which is negative, with the pull scaled to the desired
        // altitude, per unit mass; the square root below is only real when this is negative.
        fAverageDecGrav = (Weight + ((new Vector3(0, 0, 0) - transform.position).normalized * (fForcesScript.fForce / fDesiredAltitude)).magnitude) / 2 / fMass;

        fTargetInitialVel = Mathf.Sqrt(-2 * fAverageDecGrav * (fDesiredAltitude - fDistanceFromZero));

        // Compares the distance to the target altitude now and after one second at the current
        // velocity: when closing in, thrust falls as speed nears fTargetInitialVel; otherwise it
        // is set high and then clamped to fMaxThrust.
        DistanceToX = SwitchToPos(fDesiredAltitude - fDistanceFromZero);
        DistanceToXincVel = SwitchToPos(fDesiredAltitude - Generate.GetDistFromZero(transform.position + rRigidBody.velocity));
        if (DistanceToX > DistanceToXincVel)
        {
            tempForce += fMaxThrust * (1 - (rRigidBody.velocity.magnitude / fTargetInitialVel));
        }
        else
        {
            tempForce = fMaxThrust * 5;
        }

        if (tempForce > fMaxThrust)
        {
            tempForce = fMaxThrust;
        }
        else if (tempForce < 0)
        {
            tempForce = 0;
        }
        rRigidBody.AddRelativeForce(0, 0, tempForce * fDelay);
    }

    float SwitchToPos(float value)
    {
        if (value < 0)
            return value * -1;
        return value;
    }

    void InPosition()
    {
        Decelerate(true);
        Camera.main.gameObject.GetComponent<AITeam>().InPosition(this.gameObject);
        bInPos = true;
    }
    float MaintainAngleBoundsNorm(float value, float value2 = 0)
    {
        {
            if (value + value2 < 0)
            {
                return 360 - value + value2;
            }
            else if (value + value2 > 360)
            {
                return value + value2 - 360;
            }
            return value + value2;
        }
    }
    /// <summary>
    /// Wraps once into the 0 to 360 range: -30 gives 330 and 370 gives 10.
    /// </summary>
    float MaintainAngleBounds(float value, float value2 = 0)
    {
        {
            if (value + value2 < 0)
            {
                return 360 + value + value2;
            }
            else if (value + value2 > 360)
            {
                return value + value2 - 360;
            }
            return value + value2;
        }
    }
    /// <summary>
    /// Points toward the origin with magnitude fForce divided by the Forces script's
    /// fDistanceFromZero.
    /// </summary>
    Vector3 GetWeight(Vector3 pos)
    {
        return ((new Vector3(0, 0, 0) - pos).normalized * (fForcesScript.fForce / fForcesScript.fDistanceFromZero));
    }

    private void OnCollisionEnter(Collision collision)
    {
    }
}
