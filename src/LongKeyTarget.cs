/*
 * Stores an integer and shows it in a UILabel, falling back to one on the same object;
 * GetCurrentValue returns the stored value, not the label text.
 */
using UnityEngine;

public class LongKeyTarget : MonoBehaviour
{
    public UILabel targetLabel;
    private int fixedValue = 0;

    private void Awake()
    {
        if (targetLabel == null)
        {
            targetLabel = this.transform.GetComponent<UILabel>();
        }
    }

    public void UpdateTargetValue(int value)
    {
        fixedValue = value;
        targetLabel.text = fixedValue.ToNumberString();
    }

    public int GetCurrentValue()
    {
        return fixedValue;
    }
}
