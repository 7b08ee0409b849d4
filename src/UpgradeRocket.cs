/*
 * Drives one rocket upgrade row in the UI list. Display parents the row under the
 * RocketCustomContent object, places it at the given height, sets the name and level labels, and
 * wires the button to OnClick. A click asks the SideMenuManager on gCreator whether the upgrade is
 * allowed. Only if it is does the level rise and both labels refresh. UpdateName and SetLevel
 * change state without redrawing, so UpdateText must be called afterwards.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradeRocket : MonoBehaviour
{
    public string sName;
    int iLevel;
    public int iType; // Upgrade Enum Num in RocketBuilder
    public int iTypeSub; // Upgrade Sub Enum Num in RocketBuilder
    public GameObject gCreator; // Receiving script manager (set only on upgrade buttons)

    public void Display(GameObject rocketItem, float YPlacement)
    {
        gameObject.transform.parent = GameObject.FindGameObjectWithTag("RocketCustomContent").transform;
        gameObject.GetComponent<RectTransform>().localPosition = new Vector3(400, YPlacement, 0);
        gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(-250, 70);
        gameObject.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
        gameObject.GetComponentInChildren<Text>().text = sName;
        gameObject.GetComponentInChildren<Button>().onClick.AddListener(OnClick);
        // The button's own child Text shows the level, for example "lvl 2".
        gameObject.GetComponentInChildren<Button>().gameObject.GetComponentInChildren<Text>().text = "lvl " + iLevel + "";
    }

    #region Upgrades
    void OnClick()
    {
        {
            if (gCreator.GetComponent<SideMenuManager>().AllowUpgrade(gameObject) == true)
            {
                iLevel++;
                UpdateText();
            }
        }
    }
    #endregion

    public void UpdateText()
    {
        gameObject.GetComponentInChildren<Text>().text = sName;
        gameObject.GetComponentInChildren<Button>().gameObject.GetComponentInChildren<Text>().text = "lvl " + iLevel + "";
    }

    public void UpdateName(string name)
    {
        sName = name;
    }

    public void SetLevel(int Level)
    {
        iLevel = Level;
    }

    public int GetLevel()
    {
        return iLevel;
    }
}
