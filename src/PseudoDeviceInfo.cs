/*
 * A singleton asset of device values that can be edited in the inspector; each new instance passes
 * 40 to StringUtil.GetRandomHexNumber for its device ID.
 */
using UnityEngine;
using QuavaRix;

[CreateAssetMenu(fileName = "PseudoDeviceInfo", menuName = "ScriptableObjects/PseudoDeviceInfo")]
public class PseudoDeviceInfo : SingletonScriptableObject<PseudoDeviceInfo>
{    
    public bool active = false;
    public string deviceID;
    public string deviceCountryCode;
    public string mccCountryCode;
    public string ipCountryCode;
    public string deviceLanguage;

    public PseudoDeviceInfo()
    {
        deviceID = StringUtil.GetRandomHexNumber(40);
    }
}
