using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Networked missile. The server detects impacts and explosions, and each client plays the shrink
/// animation when the BlowUpToggle sync var turns true.
/// </summary>
public class MissileDetection : NetworkBehaviour {

    Rigidbody rb;

    public GameObject gExplosion;
    public float fExplosionRadius;
    public float fExplosionForce;
    public float fDamage;
    public bool bWaterProof;//cannot be destroyed under certain circumstances//

    public Team ParentTeam;
    public bool bNoTeam;//if set to true, will not give the player any money//

    [SyncVar(hook = "OnBlowUp")]
    bool BlowUpToggle;

    public float fHealth;
    float fCurrentHealth;
    public float fMinExplosionVelocity;//minimum velocity to make the missile blow up on contact//

    float fShrinkSpeed = 1;

    public GameObject gBomberParent;

    public bool bReadyToDie = true;

    private void Start()//start function//
    {
        // A zero in the inspector counts as unset and becomes 10, so a missile never needs zero
        // speed to explode on contact.
        if (fMinExplosionVelocity == 0)
        {
            fMinExplosionVelocity = 10;
        }
        fCurrentHealth = fHealth;
        rb = GetComponent<Rigidbody>();//get the rigidbody//
    }

    CollisionDetect collisionSurface;//this is used when the missile collides with a "CollisionDetect" script//

    public bool bBlowUp//set a networked sync var "BlowUpToggle" for the boolean "bBlowUp" in a certain way so that if it is true it will set the on networked vlaue in the server, used for the blow up animation//
    {
        get
        {
            return BlowUpToggle;
        }
        // The setter can only move the value from false to true. Once set it can never be cleared,
        // so the hook fires once and BlowUp runs only once.
        set
        {
            if (BlowUpToggle == false && value == true)
                BlowUpToggle = true;
        }
    }
    public int TeamID;

    /// <summary>
    /// Runs only on the client that owns conn. It drops the camera focus if that client's camera is
    /// following this missile.
    /// </summary>
    [TargetRpc]
    public void TargetUnFocus(NetworkConnection conn)
    {
        if (gameObject == CameraParentManager.gTarget)//Checks if the selected object is the missile//
        {//If it is....//
            CameraParentManager.bDynamicTarget = false;//Stops camera targetting//
            CameraManager.bDynamicView = false;//Stops dynamic zooming//
        }
        if (CameraParentManager.gTarget != null)//Confirms that there is another selected object//
        {
            if (gameObject == CameraParentManager.gTarget)//Confirms that the selected object is the missile//
            {
                Camera.main.gameObject.GetComponent<CameraManager>().Focus(false);
            }
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        // Only the server decides collisions. Hitting the bomber that launched it never counts.
        if (NetManager.isServer && collision.gameObject != gBomberParent && gameObject != null)
        {
            if (rb.velocity.magnitude >= fMinExplosionVelocity && bBlowUp == false)//blows up if if the velocity is over the minimum//
            {
                BlowUp();
            }
            else if (gBomberParent != null && bBlowUp == false)
            {
                BlowUp();
            }
        }
    }

    public void BlowUp()//Function to destroy the object and affect all other objects within the radius//
    {
        // Only the server runs this, and only once. Setting bBlowUp first stops chained missiles
        // that catch this one in their radius from blowing it up again.
        if (bBlowUp == false && NetManager.isServer == true && bReadyToDie == true)
        {
            bBlowUp = true;

            // Several colliders can belong to one base. Each parent base is kept once, so its
            // integrity is checked once per explosion.
            List<GameObject> gBlownUpBases = new List<GameObject>();//list for all bases within the radius of the explosion//

            Collider[] affected = Physics.OverlapSphere(transform.position, fExplosionRadius);//collider variable for all objects within the radius//

            float moneyGot = 0;

            // Each affected object adds to the payout. Surfaces give fDamage/10, other missiles
            // give 100, and base parts give fDamage in full. For example, with fDamage 50, two
            // surfaces and one base part give 10 + 50 = 60.
            for (int i = 0; i < affected.Length; i++)//iterates through all the objects within the radius//
            {

                // A Surface collider is assumed to carry CollisionDetect, and also either a
                // Rigidbody or Forces depending on bUnFreeze.
                if (affected[i].gameObject.tag == "Surface")//If the object is a surface then break it if it is in a break zone, if not - damage it//
                {

                    collisionSurface = affected[i].gameObject.GetComponent<CollisionDetect>();//checks if the object have a script called collisionDetect as that is where the health and breakZones are set up for the all objects//
                    collisionSurface.ChangeHealth(-fDamage);//updates the health//
                    if (collisionSurface.bUnFreeze)//if gUnFreeze bool is true, it adds force//
                    {
                        // The blast centre is moved 5 units along -z from the missile.
                        affected[i].GetComponent<Rigidbody>().AddExplosionForce(fExplosionForce, gameObject.transform.position + new Vector3(0, 0, -5), fExplosionRadius);
                    }
                    else//unfreeze the object and turn its gravity and kinematic off//
                    {
                        affected[i].GetComponent<Forces>().Sleep = true;
                    }
                    moneyGot += fDamage / 10;
                }
                else if (affected[i].gameObject.tag == "Missile" && affected[i].gameObject != this.gameObject)//if the affected object is a rocket that is not the same as the one that just blew up it will blow it up as well//
                {
                    // This call recurses. It skips missiles that have already blown up and
                    // missiles whose bReadyToDie is false, but it still adds 100 for them.
                    affected[i].gameObject.GetComponent<MissileDetection>().BlowUp();
                    moneyGot += 100;
                }
                else if (affected[i].gameObject.tag == "Base")//if it affects base, it will check its integrity of the base it hit//
                {
                    // Base colliders are assumed to sit under a parent object that represents the
                    // whole base.
                    if (!gBlownUpBases.Contains(affected[i].gameObject.transform.parent.gameObject))
                    {
                        gBlownUpBases.Add(affected[i].gameObject.transform.parent.gameObject);
                    }


                    collisionSurface = affected[i].gameObject.GetComponent<CollisionDetect>();//checks if the object have a script called collisionDetect as that is where the health and breakZones are set up for the all objects//
                    collisionSurface.ChangeHealth(-fDamage);//updates the health//
                    if (collisionSurface.bUnFreeze)//if gUnFreeze bool is true, it adds force//
                    {
                        affected[i].GetComponent<Rigidbody>().AddExplosionForce(fExplosionForce, gameObject.transform.position + new Vector3(0, 0, -5), fExplosionRadius);
                    }
                    else//unfreeze the object and turn its gravity and kinematic off//
                    {
                        affected[i].GetComponent<Forces>().Sleep = true;
                    }
                    moneyGot += fDamage;
                }
            }

            if (bNoTeam == false)
            {
                // The team's TeamID is used as an index into the connections list. If no
                // connection exists at that index, the money is added to the team object instead.
                if (NetManager.connections.Count > ParentTeam.TeamID)
                {
                    TargetChangeMoney(NetManager.connections[ParentTeam.TeamID], moneyGot);
                }
                else
                {
                    ParentTeam.fMoney = ParentTeam.fMoney + moneyGot;
                }
            }

            // Integrity is checked only after all damage has been applied, so each base is judged
            // on its final health.
            foreach (GameObject gBlownUp in gBlownUpBases)
            {
                Generate.CheckBaseIntegrity(gBlownUp, ParentTeam.TeamID);
            }


            GameObject exp = Instantiate(gExplosion, new Vector3(this.gameObject.transform.position.x, this.gameObject.transform.position.y, this.gameObject.transform.position.z), Quaternion.identity);//creates a networked spawned explosion.//
            NetworkServer.Spawn(exp);//spawns a networked explosion//

        }
    }

    [TargetRpc]
    public void TargetChangeMoney(NetworkConnection conn, float money)
    {
        SideMenuManager.ChangeMoney(money);
    }
    public void ChangeHealth(float Health)//changes the missile's health//
    {
        fCurrentHealth += Health;
        // Damage is passed in as a negative value. Reaching zero or below triggers the explosion,
        // and this only works on the server.
        if (fCurrentHealth <= 0)
        {
            BlowUp();
        }
    }

    /// <summary>
    /// The sync var hook runs on every client when BlowUpToggle changes, and the server then starts
    /// the animation.
    /// </summary>
    public void OnBlowUp(bool toggle)
    {
        if (toggle == true)
        {
            StartCoroutine(BlowUpCo(toggle));
        }
    }

    IEnumerator BlowUpCo(bool toggle)//Blows up animation//
    {
        if (toggle == true)
        {
            gameObject.layer = 15;//change to a missile blown up layer to avoid collisions with missiles//
            // The missile shrinks by fShrinkSpeed per second, checked each fixed step, until the
            // next step would take its world x scale to zero or below.
            while (transform.lossyScale.x - fShrinkSpeed * Time.deltaTime > 0)
            {
                transform.localScale = new Vector3(transform.localScale.x - fShrinkSpeed * Time.deltaTime, transform.localScale.y - fShrinkSpeed * Time.deltaTime, transform.localScale.z - fShrinkSpeed * Time.deltaTime);
                yield return new WaitForFixedUpdate();//wait for a fixed update so it doesnt skip the update//
            }
            // Only the server removes the rocket from its team list and destroys the object.
            // Clients wait for the network destroy.
            if (NetManager.isServer == true)//Removes rocket from server's list of existing rockets//
            {
                int[] rocketLocation = Generate.RocketFinder(gameObject);

                if(rocketLocation != null)
                {
                    TeamManager.Teams[rocketLocation[0]].Rockets.RemoveAt(rocketLocation[1]);
                }

                Destroy(gameObject);//destroy the missile//
            }
        }
    }
}
