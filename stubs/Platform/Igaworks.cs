// Stand-in for the IGAWorks Android plugin (IgaworksUnityAOS.IgaworksUnityPluginAOS with Common and Adbrix):
// no analytics are sent; every call does nothing.
namespace IgaworksUnityAOS
{
    public static class IgaworksUnityPluginAOS
    {
        public static void InitPlugin()
        {
        }

        public static class Common
        {
            public static void startApplication()
            {
            }

            public static void startSession()
            {
            }

            public static void endSession()
            {
            }
        }

        public static class Adbrix
        {
            public static void purchase(string orderId, string productId, string productName, double price, int quantity, string currency)
            {
            }

            public static class Currency
            {
                public const string KR_KRW = "KRW";
            }
        }
    }
}
