/*
 * Popup shown for a field point lock. Awake sets Child as the view root. SetLimit writes the
 * localized message with the formatted limit and the given name. Back navigation asks UIManager to
 * deselect the current object.
 */
using UnityEngine;
using QuavaRix;

public sealed class FieldPointLockWidget : PopupBaseType0
{
    protected override void Awake()
    {
        base.Awake();

        this.SetupViewTransform(transform.Find("Child"));
    }

    protected override void OnUpdateView()
    { }

    public void SetLimit(int fieldPointLimit, string name)
    {
        this.transform.Find("Child/Top/Text1").GetComponent<UILabel>().text = StringUtil.GetUIString("FieldPointLock1", fieldPointLimit.ToNumberString());
        this.transform.Find("Child/Top/Text2").GetComponent<UILabel>().text = StringUtil.GetUIString("FieldPointLock2");
        this.transform.Find("Child/Bottom/Name").GetComponent<UILabel>().text = name;
    }

    void OnNavigateBack()
    {
        ManagerBase<UIManager>.Instance.DeselectObject();
    }
}
