using UnityEngine;
using System.Collections;
/// <summary>
/// Camera manager.
/// </summary>
public class CameraManager : MonoBehaviour {
	private bool bHomeViewSub;
	public static bool bDynamicView;
	private Vector3 vHomePos;
	private Vector3 vTempPos;
	public float fTargetZ1;
	public float fTargetZ2;
	public float fTargetZ3;
	public float fTargetY;
	public float fAngle;
	private bool bCheckpoint1;
	private bool bCheckpoint2;
	private bool bCheckpoint3;
	private bool bPositionReturnSub;
	public bool bPosition2Return;
	public float fTime1;
	public float fTime2;
	public float fTime3;
	private float fAcceleration;
	private float fSpeed;
	private float fSpeed2;
	private float fCountDown;
	public static bool bPressed;
	public GameObject gDynamicTarget;
	public GameObject Rocket;
	public GameObject BaseRocket;
	public GameObject Bomber;
	public Animator aAnimateNebula;
	public Animator aAnimateControlBar;
	private Ray TouchRay;
	private RaycastHit Hit;
	public GameObject gHit;
	private bool bWorldRaycast;
	private bool bControlMovement;
	private bool bPullRocket;
	private ForceController focusRocketController;
	private float fMaxThrustTime = 10;
	private float fThrustTime;
	private float fThrustRatio;
	public GameObject gFuelIndicator;
	public SpriteRenderer srFuelIndicator;
	public int RocketNo;
	public Animator aControllerButtons;
	public GameObject gMeteor;
	public bool bDoomsday;
	public GameObject gPullAssist;
	public Player myPlayer;
	/// <summary>
	/// Gets or sets my player.
	/// </summary>
	/// <value>My player.</value>
	public Player MyPlayer {
		get {
			if (myPlayer == null) {
				foreach (GameObject go in GameObject.FindGameObjectsWithTag("Player")) {
					if (go.GetComponent<Player>().isLocalPlayer) {
						myPlayer = go.GetComponent<Player>();
					}
				}
			}
			return myPlayer;
		}
		set {
			myPlayer = value;
		}
	}
	private SideMenuManager sideMenuManager;
	/// <summary>
	/// Gets or sets the side menu manager.
	/// </summary>
	/// <value>The side menu manager.</value>
	public SideMenuManager SideMenuManager {
		get {
			if (sideMenuManager == null) {
				sideMenuManager = this.gameObject.GetComponentInChildren<SideMenuManager>();
			}
			return sideMenuManager;
		}
		set { 
			sideMenuManager = value;
		}
	}
	void Start () {
		focusRocketController = new ForceController();
		vHomePos = transform.position;
		fCountDown = fTime1;
	}
	public void StartGame () {
		Physics.IgnoreLayerCollision(0,0,true);
		Physics.IgnoreLayerCollision(14,15,true);
		Physics.IgnoreLayerCollision(13,15,true);
		Physics.IgnoreLayerCollision(0,15,true);
	}
	/// <summary>
	/// Gets or sets a value indicating whether this <see cref="CameraManager"/> b home view.
	/// </summary>
	/// <value><c>true</c> if b home view; otherwise, <c>false</c>.</value>
	public bool bHomeView {
		get { return bHomeViewSub; }
		set {
			if(!bHomeViewSub && value) {
				bHomeViewSub = value;
				StartCoroutine("HomeView");
			} else if(bHomeViewSub && !value) {
				bHomeViewSub = value;
				StopCoroutine("HomeView");
			}
		}
	}

	/// <summary>
	/// Gets or sets a value indicating whether this <see cref="CameraManager"/>
	/// rocket control. Started by Focus. Stopped when world touch resumes.
	/// Stops self after thrust time runs out.
	/// </summary>
	/// <value><c>true</c> if rocket control; otherwise, <c>false</c>.</value>
	public bool RocketControl {
		get { return bControlMovement; }
		set {
			if(value && !bControlMovement) {
				bControlMovement = value;
				StartCoroutine(PlayerControl());
				WorldTouch = false;
			} else if(!value && bControlMovement) {
				bControlMovement = value;
				StopCoroutine(PlayerControl());
			}
		}
	}
	/// <summary>
	/// Gets or sets a value indicating whether this <see cref="CameraManager"/> pull rocket.
	/// Called by FocusPullBack.
	/// </summary>
	/// <value><c>true</c> if pull rocket; otherwise, <c>false</c>.</value>
	public bool PullRocket {
		get { return bPullRocket; }
		set {
			if(value && !bPullRocket) {
				bPullRocket = value;
				StartCoroutine(PullLaunchRocket());
				WorldTouch = false;
			} else if(!value && bPullRocket) {
				bPullRocket = value;
				StopCoroutine(PullLaunchRocket());
			}
		}
	}
	/// <summary>
	/// Gets or sets a value indicating whether this <see cref="CameraManager"/> is checking for Map taps.
	/// Called by PullLaunchRocket and toggles
	/// </summary>
	/// <value><c>true</c> if b world raycast; otherwise, <c>false</c>.</value>
	public bool WorldTouch {
		get { return bWorldRaycast; }
		set {
			if(value && !bWorldRaycast) {
				bWorldRaycast = value;
				StartCoroutine(WorldRaycast());
				RocketControl = false;
				PullRocket = false;
			} else if(!value && bWorldRaycast) {
				bWorldRaycast = value;
				StopCoroutine(WorldRaycast());
			}
		}
	}

	/// <returns>The touch.</returns>
	private IEnumerator WorldRaycast(){
		while(bWorldRaycast){
			if(Input.GetMouseButton(0)){
				TouchRay = Camera.main.ScreenPointToRay(Input.mousePosition);
				Physics.Raycast(TouchRay, out Hit);
				if(Hit.collider != null){
					gHit = Hit.collider.gameObject;
					if(TeamManager.bSpawnSelect && !bPressed && gHit.gameObject.tag == "BaseTouch"){
						int type = SideMenuManager.gRocketSelect[SideMenuManager.iSelectedRocketID].GetComponent<BaseRocket>().iType;
						int custType = -1;
						if(SideMenuManager.iSelectedCustomID > -1 && type != 0) {
							custType = SideMenuManager.gRocketCustom[SideMenuManager.iSelectedCustomID].GetComponent<CustRocket>().iType;
						}
						MyPlayer.BaseTouch (Hit.collider.gameObject.transform.parent.gameObject, TeamManager.TurnID, type, custType,
						                    SideMenuManager.iContactUpgrades, SideMenuManager.iCarrierUpgrades, SideMenuManager.iLanderUpgrades);
					}
				}
			}
			yield return new WaitForSeconds (0.1f);
		}
	}
	/// <summary>
	/// Gets or sets a value indicating whether this <see cref="CameraManager"/> bPosition1Return.
	/// Meant for to be called when zooming out OR if Rig gets out of view.
	/// </summary>
	/// <value><c>true</c> if b position1 return; otherwise, <c>false</c>.</value>
	public bool bPosition1Return{
		get { return bPositionReturnSub; }
		set {
			if(value && !bPositionReturnSub) {
				bPositionReturnSub = value;
				StartCoroutine(PositionReturn());
			} else if(!value && bPositionReturnSub) {
				bPositionReturnSub = value;
				StopCoroutine(PositionReturn());
			}
		}
	}
	/// <summary>
	/// for collider raycasting. Pull rocket back launch
	/// </summary>
	/// <returns>The launch rocket.</returns>
	private IEnumerator PullLaunchRocket(){
		Vector3 vTempHit = gHit.transform.position;
		float fDragLimit = 8;
		float fMinForce = 2;
		float BackwardMultiple = 10;

		float LaunchForce = 0;
		if(gHit.GetComponent<BaseCreator>() != null) {
			LaunchForce = 1000;
		} else if(gHit.GetComponent<BomberTrigger>() != null){
			LaunchForce = 400;
		} else {
			LaunchForce = 600;
		}
		float Force = 0;
		float Angle = 0;
		Quaternion orgRot = gHit.transform.rotation;
		GameObject pullassist = Instantiate (gPullAssist, vTempHit, Quaternion.identity);
		SpriteRenderer srPullAssist = pullassist.GetComponentInChildren (typeof(SpriteRenderer)) as SpriteRenderer;
		pullassist.transform.GetChild (0).transform.localScale = new Vector3(0,0,0);

		float dragtemp = gHit.GetComponent<Rigidbody>().drag;
		gHit.GetComponent<ForceController>().CollisionToggle(false, false);
		
		SideMenuManager.MyPlayer.ReadyToDie (gHit, false);
		gHit.GetComponent<Rigidbody>().drag = 30;
		bool released = false;
		while(!released)
		{
#if UNITY_IPHONE
			if(Input.touchCount > 0)
			{
				Vector3 ScreenHorizontal = Input.GetTouch(0).position;
				ScreenHorizontal.z = -(Camera.main.transform.position.z - gHit.transform.position.z);
				ScreenHorizontal = Camera.main.ScreenToWorldPoint(ScreenHorizontal);
				
				ScreenHorizontal = new Vector3((ScreenHorizontal.x-vTempHit.x)/fDragLimit + vTempHit.x,
				                               (ScreenHorizontal.y-vTempHit.y)/fDragLimit + vTempHit.y, -3);
				
				float x = ScreenHorizontal.x - vTempHit.x;
				float y = ScreenHorizontal.y - vTempHit.y;
				Force = Mathf.Abs(Mathf.Sqrt(x*x+y*y));
				
				if(Force > BackwardMultiple){
					Force = BackwardMultiple;
					float Angle2 = Mathf.Atan(Mathf.Abs(x)/Mathf.Abs(y));
					float X = Mathf.Sin(Angle2) * BackwardMultiple;
					float Y = Mathf.Cos(Angle2) * BackwardMultiple;
					if(x < 0) { X *= -1; }
					if(y < 0) { Y *= -1; }
					ScreenHorizontal = new Vector3(vTempHit.x + X, vTempHit.y + Y, -3);
				}		
				gHit.transform.position = ScreenHorizontal; 
				
				Angle = GetRelativeRotation(gHit.transform.position, vTempHit);
				gHit.transform.rotation = Quaternion.Euler (Angle + 90, 90, 0); 
				pullassist.transform.rotation = Quaternion.Euler (0, 180, Angle - 180);
				pullassist.transform.GetChild (0).transform.localScale = new Vector3(0.1f,Force/BackwardMultiple * 6,1);
				pullassist.transform.GetChild (0).transform.localPosition = new Vector3(0, pullassist.transform.GetChild (0).transform.localScale.y * 2 + 3, 0);

				if(Force < fMinForce){
					srPullAssist.color = new Color(1, 0.28f, 0.38f);
				} else {
					srPullAssist.color = new Color(1, 1, 1);
				}
			} else 
#endif
			if(Input.GetMouseButton(0))
			{
				Vector3 ScreenHorizontal = Input.mousePosition;
				ScreenHorizontal.z = -(Camera.main.transform.position.z - gHit.transform.position.z);
				ScreenHorizontal = Camera.main.ScreenToWorldPoint(ScreenHorizontal);
				
				ScreenHorizontal = new Vector3((ScreenHorizontal.x-vTempHit.x)/fDragLimit + vTempHit.x,
				                               (ScreenHorizontal.y-vTempHit.y)/fDragLimit + vTempHit.y, -3);
				
				float x = ScreenHorizontal.x - vTempHit.x;
				float y = ScreenHorizontal.y - vTempHit.y;
				Force = Mathf.Abs(Mathf.Sqrt(x*x+y*y));
				
				if(Force > BackwardMultiple){
					Force = BackwardMultiple;
					float Angle2 = Mathf.Atan(Mathf.Abs(x)/Mathf.Abs(y));
					float X = Mathf.Sin(Angle2) * BackwardMultiple;
					float Y = Mathf.Cos(Angle2) * BackwardMultiple;
					if(x < 0) { X *= -1; }
					if(y < 0) { Y *= -1; }
					ScreenHorizontal = new Vector3(vTempHit.x + X, vTempHit.y + Y, -3);
				}		
				gHit.transform.position = ScreenHorizontal; 
				
				Angle = GetRelativeRotation(gHit.transform.position, vTempHit);
				gHit.transform.rotation = Quaternion.Euler (Angle + 90, 90, 0); 
				pullassist.transform.rotation = Quaternion.Euler (0, 180, Angle - 180);
				pullassist.transform.GetChild (0).transform.localScale = new Vector3(0.1f,Force/BackwardMultiple * 6,1);
				pullassist.transform.GetChild (0).transform.localPosition = new Vector3(0, pullassist.transform.GetChild (0).transform.localScale.y * 2 + 3, 0);

				if(Force < fMinForce){
					srPullAssist.color = new Color(1, 0.28f, 0.38f);
				} else {
					srPullAssist.color = new Color(1, 1, 1);
				}
			}			
			else if(Generate.GetDist(gHit.transform.position, vTempHit) < fMinForce){
				gHit.transform.position = vTempHit;
				gHit.transform.rotation = orgRot; 
				pullassist.transform.GetChild (0).transform.localScale = new Vector3(0,0,0);
			} else {
				released = true;
				Destroy(pullassist);
			}
			yield return new WaitForSeconds (0.05f);
		}
		
		gHit.GetComponent<ForceController>().CollisionToggle(true, false);
		gHit.GetComponent<Forces>().bLeftTheNest = true;
		gHit.GetComponent<Rigidbody>().drag = dragtemp;
		gHit.GetComponent<ForceController>().TakeOff (LaunchForce * (Force/BackwardMultiple));
		FocusPullBack(false);
	}
	/// <returns>The control.</returns>
	private IEnumerator PlayerControl(){
		while (bControlMovement) {
			if(Input.touchCount > 1 || Input.GetKey(KeyCode.W)){
				fThrustTime -= 0.05f;
				UpdateFuelIndi ();
				if(fThrustTime > 0){
					focusRocketController.Thrust ();
				} else {
					bControlMovement = false;
					focusRocketController.ThrustParticlesOn (false);
				}
			} else {
				focusRocketController.ThrustParticlesOn (false);
			}
			if(Input.touchCount == 1){
				if(Input.touches[0].position.x < Screen.width/2){
					focusRocketController.TorqueLeft ();
				} else {
					focusRocketController.TorqueRight ();
				}
			} else {
				if(Input.GetKey(KeyCode.A)){
					focusRocketController.TorqueLeft ();
				} else if(Input.GetKey(KeyCode.D)){
					focusRocketController.TorqueRight ();
				}
			}
			yield return new WaitForSeconds(0.05f);
		}
	}
	private void UpdateFuelIndi() {
		if(gFuelIndicator != null) {
			fThrustRatio = fThrustTime/fMaxThrustTime;
			gFuelIndicator.transform.localScale = new Vector3 (gFuelIndicator.transform.localScale.x, fThrustRatio * 1.5f, gFuelIndicator.transform.localScale.z);
			srFuelIndicator.color = new Color (1-fThrustRatio, fThrustRatio, 0);
		}
	}
	/// <returns>The meteor.</returns>
	private IEnumerator Meteor(){
		Vector3 temppos = Vector3.zero;
		GameObject meteor = null;
		GameObject moon = GameObject.FindGameObjectWithTag ("Moon");
		if(moon != null){moon.GetComponent<Rigidbody>().velocity = Vector3.zero;}
		while(true){
			if(bDoomsday) {
				if(meteor == null){
					temppos = RandomOutsidePos ();
					meteor = Instantiate (gMeteor, temppos, Quaternion.identity);
					meteor.GetComponent<MissileDetection> ().bNoTeam = true;
					meteor.GetComponent<Forces> ().bLeftTheNest = true;
					temppos = temppos.normalized * -100;
					meteor.GetComponent<Rigidbody>().velocity = new Vector3(temppos.x, temppos.y, 0);
				}
				yield return new WaitForSeconds (1);
			} else {
				yield return new WaitForSeconds (10);
			}
		}
	}
	/// <returns>The outside position.</returns>
	private Vector3 RandomOutsidePos(){
		int plusminus;
		if(Random.Range(0,10) >= 5){
			plusminus = 1;
		} else {
			plusminus = -1;
		}

		int plusminus2;
		if(Random.Range(0,10) >= 5){
			plusminus2 = 1;
		} else {
			plusminus2 = -1;
		}

		return new Vector3(plusminus * 100, plusminus2 * 100,-3);
	}
	/// <returns>The return.</returns>
	private IEnumerator PositionReturn(){
		while(bPosition1Return){
			fSpeed += ((fTargetZ3 - vHomePos.z) * 2 / (fTime3 * fTime3)) * Time.deltaTime;
			fSpeed2 = fSpeed * ((fTargetY - vHomePos.y) / (fTargetZ3 - vHomePos.z));
			if(transform.position.z > vHomePos.z) {
				transform.Translate (0f, -1 * fSpeed2 * Time.deltaTime, -1 * fSpeed * Time.deltaTime);
			} else {
				transform.position = new Vector3(0,0,vHomePos.z); 
				bPosition1Return = false;
				bHomeView = false;
				bCheckpoint1 = false; 
				bCheckpoint2 = false; 
				bCheckpoint3 = false; 
				fSpeed = 0;
				fSpeed2 = 0;
				fCountDown = fTime1;
				bPressed = false;
			}
			yield return new WaitForFixedUpdate();
		}
	}
	/// <returns>The control buttons.</returns>
	/// <param name="DisplayToggle">If set to <c>true</c> toggle.</param>
	private IEnumerator DisplayControlButtons(bool DisplayToggle = true, int maxState = 1){
		if(DisplayToggle){
			fThrustTime = fMaxThrustTime;
			yield return new WaitForSeconds(0.3f);
			aControllerButtons.SetInteger("iState", 1);
			yield return new WaitForSeconds(0.2f);
			if(maxState > 1){
				aControllerButtons.SetInteger("iState", 2);
			}
			while(DisplayToggle){
				yield return new WaitForSeconds(0.2f);
			}
		} else {
			aControllerButtons.SetInteger("iState", 0);
		}
	}
	/// <param name="Toggle">If set to <c>true</c> toggle.</param>
	public void FocusPullBack (bool Toggle, GameObject Target = null, int type = 0) {
		if(Toggle) {
			gHit = Target;
			bHomeView = false;
			bPressed = true;
			RocketNo = type;
			
			Camera.main.GetComponent<Menu>().SideMenuHide(true);

			focusRocketController = gHit.gameObject.GetComponent<ForceController>();
			
			PullRocket = true; 

			for(int i = 0; i < gHit.transform.childCount; i ++){
				if(gHit.transform.GetChild(i).tag == "Fuel"){
					srFuelIndicator = gHit.transform.GetChild(i).GetComponent<SpriteRenderer>();
					break;
				}
			}
		} else {
			bPressed = true;
			aAnimateNebula.SetBool("bNebulaOn", true);
			aAnimateControlBar.SetInteger("iState", 1);
			Camera.main.GetComponentInChildren<SideMenuManager>().ToggleBaseBuilder(1);
			Camera.main.GetComponentInChildren<SideMenuManager>().DisplayUpgradeNotif(true);
			Camera.main.GetComponent<Menu>().SideMenuHide(false);
			Camera.main.GetComponent<Menu>().MoneyShow(true);
			WorldTouch = true;

			gHit = null;
			srFuelIndicator = null;
			gFuelIndicator = null;
		}
	}
	/// <param name="Toggle">If set to <c>true</c> toggle.</param>
	public void Focus(bool Toggle, GameObject Target = null, int type = 0){
		if(Toggle && Target != null) {
			gHit = Target;
			bHomeView = true;
			bDynamicView = false;
			bPosition1Return = false;
			bPosition2Return = false;
			fSpeed = 0;
			fSpeed2 = 0;
			fCountDown = fTime1;
			bPressed = true;
			RocketNo = type;
			if(gHit.tag == "Missile"){
				focusRocketController = gHit.gameObject.GetComponent<ForceController>();
				
				RocketControl = true; 
				for(int i = 0; i < gHit.transform.childCount; i ++){
					if(gHit.transform.GetChild(i).tag == "Fuel"){
						srFuelIndicator = gHit.transform.GetChild(i).GetComponent<SpriteRenderer>();
						break;
					}
				}
				gFuelIndicator = srFuelIndicator.gameObject;
			}
		} else {
			fCountDown = fTime1;
			bHomeView = false;
			bDynamicView = false;
			bPosition1Return = true;
			bPosition2Return = false;
			fSpeed = 0;
			fSpeed2 = 0;
			fCountDown = fTime1;
			bPressed = true;
			CameraParentManager.DegreeTarget (fTime3, 0);
			aAnimateNebula.SetBool("bNebulaOn", true);
			Camera.main.GetComponentInChildren<SideMenuManager>().ToggleBaseBuilder(1);
			aAnimateControlBar.SetInteger("iState", 1);
			Camera.main.GetComponentInChildren<SideMenuManager>().DisplayUpgradeNotif(true);
			Camera.main.GetComponent<Menu>().SideMenuHide(false);
			Camera.main.GetComponent<Menu>().MoneyShow(true);
			WorldTouch = true;

			gHit = null;
			srFuelIndicator = null;
			gFuelIndicator = null;
		}
		if(RocketNo > 0) {
			StartCoroutine(DisplayControlButtons(Toggle, 2));
		} else {
			StartCoroutine(DisplayControlButtons(Toggle, 1));
		}
	}
	public void Destruct () {
		Debug.Log("Destruct");
		if(gHit != null && gHit.GetComponent<MissileDetection>() != null) {
			gHit.GetComponent<MissileDetection>().bBlowUp = true;
		}
	}
	public void Deploy () {
		MyPlayer.Deploy (gHit);
	}
	/// <returns>The return.</returns>
	private IEnumerator HomeView() {
		if(bHomeView && !bPosition1Return && !bPosition2Return) {
			while(!bCheckpoint1) {
				fSpeed += ((fTargetZ1 - vHomePos.z) * 2 / (fTime1 * fTime1)) * Time.deltaTime;
				if(fCountDown - Time.deltaTime > 0) {
					transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z + fSpeed*Time.deltaTime);
					fCountDown -= Time.deltaTime; 
				} else {
					bCheckpoint1 = true;
					fCountDown = fTime2;
					fAcceleration = fSpeed / (fTime2);
					transform.position = new Vector3(transform.position.x, transform.position.y, fTargetZ1); 
				}
				yield return new WaitForFixedUpdate();
			}
			
			while(!bCheckpoint2) {
				fSpeed -= fAcceleration * Time.deltaTime;	
				if(fSpeed - fAcceleration * Time.deltaTime < 0) {
					transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z + fSpeed*Time.deltaTime);
				} else {
					bCheckpoint2 = true;
					fCountDown = fTime3;
					fSpeed = 0;
					fTargetZ2 = transform.position.z;
					
					if(gHit.tag != "Missile" && gHit.tag != "Base" && gHit.tag != "Bomb" && gHit.tag != "BaseTouch") {
						CameraParentManager.DegreeTarget(fTime3, 360 - TeamManager.GetSpawnAngle(TeamManager.TurnID));
					} else {
						CameraParentManager.DegreeTarget(fTime3, -1, gHit.gameObject);
					}
					aAnimateNebula.SetBool ("bNebulaOn", false);
					aAnimateControlBar.SetInteger("iState", 0);
					Camera.main.GetComponentInChildren<SideMenuManager>().ToggleBaseBuilder(0);
					Camera.main.GetComponentInChildren<SideMenuManager>().DisplayUpgradeNotif(false);
					Camera.main.GetComponent<Menu>().SideMenuHide(true);
					Camera.main.GetComponent<Menu>().MoneyShow(false);
				}
				yield return new WaitForFixedUpdate();
			}
			while(!bCheckpoint3) {
				if(fCountDown - Time.deltaTime > 0) {
					transform.Translate (0f, fSpeed2 * Time.deltaTime, fSpeed * Time.deltaTime);
					fCountDown -= Time.deltaTime;
					fSpeed += ((fTargetZ3 - fTargetZ2) * 2 / (fTime3 * fTime3)) * Time.deltaTime;
					fSpeed2 = fSpeed * ((fTargetY - vHomePos.y) / (fTargetZ3 - fTargetZ2));
				} else {
					vTempPos = transform.position;
					fCountDown = fTime1;
					bCheckpoint3 = true;
					bPressed = false;
				}
				yield return new WaitForFixedUpdate(); 
			}
			while(bDynamicView && gDynamicTarget != null && bHomeView) {	//rocket launch target cam
				if(Generate.GetDistFromZero(gDynamicTarget.transform.position) > 40
				   && Generate.GetDistFromZero(gDynamicTarget.transform.position) < 70){
					transform.position = new Vector3(transform.position.x, transform.position.y, Generate.GetDistFromZero(gDynamicTarget.transform.position) / 40 * vTempPos.z);
				}
				yield return new WaitForFixedUpdate();
			}
		}
	}
	/// <param name="Target">Target.</param>
	/// <param name="ReferencePoint">Reference point.</param>
	public static float GetRelativeRotation(Vector3 Target, Vector3 ReferencePoint = default(Vector3)){
		if(Target.x == 0){Target.x += 0.00001f;}
		if(Target.y == 0){Target.y += 0.00001f;}
		if(Target.x > ReferencePoint.x && Target.y > ReferencePoint.y) {
			return Mathf.Atan((Target.x - ReferencePoint.x) / (Target.y - ReferencePoint.y)) / (2 * Mathf.PI) * 360; 
		} else if(Target.x > ReferencePoint.x && Target.y < ReferencePoint.y) {
			return Mathf.Atan((ReferencePoint.y - Target.y) / (Target.x - ReferencePoint.x)) / (2 * Mathf.PI) * 360 + 90;
		} else if(Target.x < ReferencePoint.x && Target.y < ReferencePoint.y) {
			return Mathf.Atan((ReferencePoint.x - Target.x) / (ReferencePoint.y - Target.y)) / (2 * Mathf.PI) * 360 + 180;
		} else if(Target.x < ReferencePoint.x && Target.y > ReferencePoint.y) {
			return Mathf.Atan((Target.y - ReferencePoint.y) / (ReferencePoint.x - Target.x)) / (2 * Mathf.PI) * 360 + 270;
		}
		return 0;
	}
}
