/*
 * Each frame reads the external-account login state. On the first frame, or when that state
 * changes, it swaps the button's sprite and label: red and "disconnected" when not logged in,
 * green and "connected" otherwise.
 */
using UnityEngine;

public class GoogleLoginButton : MonoBehaviour
{
    bool isLogin = false;
    bool isApplied = false;

    void Update()
    {
        var loginStatus = (!CylarixHubMain.IsLoginBasicExternalAccount());
        if (isApplied && isLogin == loginStatus)
            return;

        isApplied = true;
        isLogin = loginStatus;

        var sprite = transform.GetComponent<UISprite>();
        sprite.spriteName = loginStatus ? "BtBgH69Red" : "BtBgH69Green";
        var label = transform.Find("Label").GetComponent<UILabel>();
        label.text = StringUtil.GetUIString(loginStatus ? "Setting_GooglePlayDisconnected" : "Setting_GooglePlayConnected");
    }
}
