/*
 * Connects the game to the Helpshift support SDK from a scene object. Start installs the SDK and
 * then registers the delegates, after which the SDK reports events through the public lowercase
 * methods below. The unread message count is kept in a static property, and the HUD is marked
 * dirty whenever it changes.
 */
using UnityEngine;
using Helpshift;

public class HelpshiftAdapter : MonoBehaviour
{
    public const string HSUserAcceptedTheSolution = "User accepted the solution";
    public const string HSUserRejectedTheSolution = "User rejected the solution";
    public const string HSUserSentScreenShot = "User sent a screenshot";
    public const string HSUserReviewedTheApp = "User reviewed the app";
    public static int UnreadHelpshiftMessageCount { get; set; }
    private static bool hasUserInfo;

    void Start()
    {
        HelpshiftSdk.getInstance().install();
        HelpshiftSdk.getInstance().registerDelegates();
    }

    void OnApplicationQuit()
    {
        HelpshiftSdk.getInstance().onApplicationQuit();
    }

    public static bool IsUserInfoReady()
    {
        return hasUserInfo;
    }

    /// <summary>
    /// Sets the SDK identity to the base-32 user ID and the nickname, with an empty email.
    /// hasUserInfo stays true from then on.
    /// </summary>
    public static void UpdateUserInfo()
    {
        hasUserInfo = true;
        HelpshiftSdk.getInstance().setUserIdentifier(DataHelper.ChangeLongToBase32(GameManager.Account.UserID));
        HelpshiftSdk.getInstance().setNameAndEmail(GameManager.Account.Nickname, string.Empty);
    }

    public static void RequestUnreadMessagesCount(bool isAsync)
    {
        HelpshiftSdk.getInstance().requestUnreadMessagesCount(isAsync);
    }

    public static void OpenConversation()
    {
        HelpshiftSdk.getInstance().showConversation();
    }

    public void helpshiftSessionBegan()
    {
    }
    public void helpshiftSessionEnded()
    {
        // Requests the unread count synchronously once a session ends.
        RequestUnreadMessagesCount(false);
    }
    public void newConversationStarted(string newConversationMessage)
    {
    }
    public void conversationEnded()
    {
    }
    public void userRepliedToConversation(string newMessage)
    {
    }
    public void userCompletedCustomerSatisfactionSurvey(string json)
    {
    }

    public void didReceiveUnreadMessagesCount(string count)
    {
        // The count arrives as a string. int.Parse throws on anything but an integer, leaving the
        // old count and the HUD unchanged.
        UnreadHelpshiftMessageCount = int.Parse(count);
        MainHUDWidget.SetDirtyNewIcon();
    }
    public void didCheckIfConversationActive(string isActive)
    {
    }
}
