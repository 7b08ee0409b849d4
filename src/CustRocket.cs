/*
 * A custom rocket entry in the menu. It works like the standard purchase entry, but Display places
 * it at an X and Y under RocketCustomContent and clicks go to OnClickCustom. It is also gated by a
 * required level compared with Menu.Level.
 */
using UnityEngine;
using UnityEngine.UI;

public class CustRocket : MonoBehaviour {

	public string sName;
	public float fCost;
	public int iType;
	public int iRocketID;
	public GameObject gCreator;

	private bool bSelected;

	private int iReqLevel;

	public Text label;
	public Text cost;

	public void Display (GameObject rocketItem, float YPlacement, float XPlacement)
	{
		gameObject.transform.parent = GameObject.FindGameObjectWithTag ("RocketCustomContent").transform;
		gameObject.GetComponent<RectTransform>().localPosition = new Vector3(XPlacement, YPlacement, 0);
		gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2 (75, 80);
		gameObject.GetComponent<RectTransform> ().localScale = new Vector3 (1f, 1f, 1f);
		// This overwrites the "Level N" text set by ReqLevel, so ReqLevel must be set after
		// Display for a locked label to show.
		label.text = sName;
		gameObject.GetComponent<Button> ().onClick.AddListener (OnClick);
		cost.text = "£" + fCost + "k";
	}

	public void Afford(bool toggle)
	{
		if (toggle)
			cost.color = new Color (0.58f, 1f, 0.545f);
		else
			cost.color = new Color (1f, 0.545f, 0.545f);
	}

	public void EnableOn(bool toggle)
	{
		if (!bSelected) {
			// A locked, unselected entry is left untouched, so the button stays disabled as the
			// ReqLevel setter left it.
			if (ReqLevel == 1) 
			{
				gameObject.GetComponent<Button> ().interactable = toggle;
				Afford (toggle);
			}
		} else {
			gameObject.GetComponent<Button> ().interactable = true;
			Afford (true);
		}
	}

	public int ReqLevel
	{
		get 
		{
			// Returns 1 when the required level has been reached, else 0; e.g. iReqLevel 3 with
			// Menu.Level 2 gives 0.
			return (iReqLevel <= Menu.Level)? 1 : 0; 
		}
		set
		{
			iReqLevel = value; 
			if(iReqLevel > Menu.Level)
			{
				label.text = "Level " + iReqLevel;
				gameObject.GetComponent<Button> ().interactable = false;
			}
		}
	}

	void OnClick()
	{
		gCreator.GetComponent<SideMenuManager> ().OnClickCustom (iRocketID);
	}

	public void Select()
	{
		bSelected = true;
		label.text = "Selected";
	}

	public void UpdateText()
	{
		bSelected = false;
		label.text = sName;
		cost.text = "£" + fCost + "k";
	}

	public void UpdateName(string name)
	{
		sName = name;
	}

	public void SetCost(float Cost)
	{
		fCost = Cost;
	}

	public void SetType(int Type)
	{
		iType = Type;
	}

	public void SetRocketID(int ID)
	{
		iRocketID = ID;
	}
}
