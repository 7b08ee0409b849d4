/*
 * Represents one row of the lobby list. Display places the row under a parent at a given height,
 * shows the lobby name and a key icon when a password is needed, and wires its button so a click
 * sends the row's id and password flag back to the Menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class LobbyLabel : MonoBehaviour
{

    public int id;
    private Menu menu;
    private RectTransform trans;
    public Image key;
    public bool pass;
    public void Display(string name, float YPlacement, Transform parent, Menu menu, int id, bool password)
    {
        this.id = id;
        this.menu = menu;
        // Scans every child Image; if several carry the Key tag, the last one found is kept.
        foreach (Image item in this.gameObject.GetComponentsInChildren<Image>())
        {
            if (item.gameObject.tag=="Key")
            {
                key = item;
            }
        }
        // pass is written only when true, so a label for an open lobby keeps its current value,
        // false by default.
        if (password)
        {
            key.color = new Color(1, 1, 1, 1);
            var y = key.gameObject.GetComponent<RectTransform>();
            y.offsetMin = new Vector2(600, y.offsetMin.y);
            y.offsetMax = new Vector2(-212, y.offsetMax.y);
            pass = password;
        }
        trans = this.gameObject.GetComponent<RectTransform>();
        // Assigning transform.parent keeps the world position, so local position, size and scale
        // are set again afterwards.
        this.gameObject.transform.parent = parent;
        trans.localPosition = new Vector3(310, YPlacement, 0);
        trans.sizeDelta = new Vector2(0, 70);
        trans.localScale = new Vector3(1, 1, 1);
        trans.offsetMin = new Vector2(10, trans.offsetMin.y);
        trans.offsetMax = new Vector2(-10, trans.offsetMax.y);
        this.gameObject.GetComponentInChildren<Text>().text = name;
        this.gameObject.GetComponentInChildren<Button>().onClick.AddListener(OnClick);
    }

    public void UpdateText(string name)
    {
        this.gameObject.GetComponentInChildren<Text>().text = name;
    }

    public void OnClick()
    {
        menu.OnJoinClick(id,pass);
    }
}
