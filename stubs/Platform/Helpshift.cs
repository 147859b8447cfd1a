// Stand-in for the Helpshift support SDK (Helpshift.HelpshiftSdk): no support service; every call does nothing,
// so no conversation opens and no unread-message count is ever reported.
namespace Helpshift
{
    public class HelpshiftSdk
    {
        private static readonly HelpshiftSdk instance = new HelpshiftSdk();

        public static HelpshiftSdk getInstance()
        {
            return instance;
        }

        public void install()
        {
        }

        public void registerDelegates()
        {
        }

        public void onApplicationQuit()
        {
        }

        public void setUserIdentifier(string identifier)
        {
        }

        public void setNameAndEmail(string name, string email)
        {
        }

        public void requestUnreadMessagesCount(bool isAsync)
        {
        }

        public void showConversation()
        {
        }
    }
}
