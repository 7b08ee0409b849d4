/*
 * A rocket entry in the purchase list. Display parents it under the object tagged RocketContent,
 * sizes it and wires its button to send iRocketID to SideMenuManager on gCreator. The text is
 * built from sRocketName and fCost, so the setters must run before Display. While the entry is
 * selected, EnableOn keeps it usable and green, whatever the affordability.
 */
using UnityEngine;
using UnityEngine.UI;

public class BaseRocket : MonoBehaviour {

	public string sRocketName;
	public float fCost;
	public int iType;
	public int iRocketID;
	public GameObject gCreator;

	private bool bSelected;

	public Text label;
	public Text cost;

	public void Display (GameObject rocketItem, float YPlacement)
	{
		gameObject.transform.parent = GameObject.FindGameObjectWithTag ("RocketContent").transform;
		gameObject.GetComponent<RectTransform>().localPosition = new Vector3(0, YPlacement, 0);
		gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2 (75, 80);
		label.text = sRocketName;
		gameObject.GetComponent<Button> ().onClick.AddListener(OnClick);
		// e.g. fCost 2.5 shows as "£2.5k".
		cost.text = "£" + fCost + "k";

		gameObject.GetComponent<RectTransform> ().localScale = new Vector3 (1f, 1f, 1f);
	}

	public void Afford(bool toggle)
	{
		// Green when the rocket is affordable, red otherwise.
		if (toggle)
			cost.color = new Color (0.58f, 1f, 0.545f);
		else
			cost.color = new Color (1f, 0.545f, 0.545f);
	}

	public void EnableOn(bool toggle)
	{
		if (!bSelected) {
			gameObject.GetComponent<Button> ().interactable = toggle;
			Afford (toggle);
		} else {
			gameObject.GetComponent<Button> ().interactable = true;
			Afford (true);
		}
			
	}

	void OnClick()
	{
		gCreator.GetComponent<SideMenuManager> ().OnClick (iRocketID);
	}

	public void Select()
	{
		bSelected = true;
		label.text = "Selected";
	}

	public void UpdateText()
	{
		bSelected = false;
		label.text = sRocketName;
		cost.text = "£" + fCost + "k";
	}

	public void SetRocketName(string name)
	{
		sRocketName = name;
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
