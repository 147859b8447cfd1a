/*
 * Keeps the title label and its shadow copy, the Title and Shadow children, showing the same text,
 * either by string ID through each child's localizer or as raw text.
 */
using UnityEngine;
using QuavaRix;

public class WidgetTitle : MonoBehaviour
{
    public UILabel widgetTitle;
    public UILabel shadowTitle;

    // Use this for initialization
    void Start()
    {
        // Gives the Title label's effect an offset of 1.5 on both axes.
        transform.Find("Title").GetComponent<UILabel>().effectDistance = new Vector2(1.5f, 1.5f);
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void SetLocalizedString(string stringID)
    {
        transform.Find("Title").GetComponent<TLocalizedString>().stringID = stringID;
        transform.Find("Title").GetComponent<TLocalizedString>().UpdateString();
        transform.Find("Shadow").GetComponent<TLocalizedString>().stringID = stringID;
        transform.Find("Shadow").GetComponent<TLocalizedString>().UpdateString();
    }

    public void SetString(string stringValue)
    {
        transform.Find("Title").GetComponent<UILabel>().text = stringValue;
        transform.Find("Title").GetComponent<UILabel>().Update();
        transform.Find("Shadow").GetComponent<UILabel>().text = stringValue;
        transform.Find("Shadow").GetComponent<UILabel>().Update();
    }

}
