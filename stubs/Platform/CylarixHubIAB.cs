// Stand-in for the hub SDK's in-app billing helper (CylarixHubIABHelper with its android and iOS parts): billing
// is not available on this host. Nothing is bought and no call can make a purchase pass: init, inventory and purchase
// calls answer failed, through the message that the plugin sends to the hub's receiver object in the scene.
using UnityEngine;

public class CylarixHubIABHelper
{
    private static readonly CylarixHubIABHelper instance = new CylarixHubIABHelper();

    public static readonly AndroidBilling android = new AndroidBilling();
    public static readonly IOSBilling iOS = new IOSBilling();

    public static CylarixHubIABHelper Instance
    {
        get { return instance; }
    }

    public void Init()
    {
    }

    public class AndroidBilling
    {
        private bool logging;

        public void IABEnableLogging(bool enable)
        {
            logging = enable;
        }

        public void IABInit(string licenseKey, bool debug)
        {
            Note("IABInit: billing is not available");
            Answer("onFailedToIABInit");
        }

        public void queryInventoryEx(string[] productIds)
        {
            Note("queryInventoryEx: billing is not available");
            Answer("onFailedToQueryInventoryEx");
        }

        public void purchaseProductEx(string productId, string payload, string payloadEx)
        {
            Note("purchaseProductEx " + productId + ": billing is not available, nothing is bought");
            Answer("onFailedToPurchaseProductEx");
        }

        public void consumeProduct(string productId, bool isPaid)
        {
        }

        public void unbindService()
        {
        }

        private static void Answer(string method)
        {
            foreach (GameObject go in EngineLoop.SceneObjects())
            {
                foreach (MonoBehaviour receiver in go.GetComponents<MonoBehaviour>())
                {
                    if (receiver.GetType().GetMethod(method, new[] { typeof(string) }) != null)
                    {
                        go.SendMessage(method, "billing is not available");
                        break;
                    }
                }
            }
            // The game's hub (CylarixHubMain, a plain object, no scene object) takes the answer too,
            // so that its purchase in progress ends.
            foreach (System.Reflection.Assembly assembly in System.AppDomain.CurrentDomain.GetAssemblies())
            {
                System.Type hub = assembly.GetType("CylarixHubMain");
                System.Reflection.MethodInfo m = hub != null ? hub.GetMethod(method, new[] { typeof(string) }) : null;
                if (m != null && !typeof(MonoBehaviour).IsAssignableFrom(hub))
                {
                    m.Invoke(hub.GetProperty("Instance").GetValue(null), new object[] { "billing is not available" });
                }
            }
        }

        private void Note(string message)
        {
            if (logging)
            {
                Debug.Log("[billing] " + message);
            }
        }
    }

    public class IOSBilling
    {
        public void finishTransaction(string transactionId, bool isPaid)
        {
        }

        public void finishPendingTransactionsEx_v2()
        {
        }
    }
}
