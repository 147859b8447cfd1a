/*
 * Static front for Google Play Games login id and achievement calls. Each method hands its
 * arguments unchanged to a static method of a Java bridge class through one lazily created
 * AndroidJavaClass, so these calls only work in an Android build. The MonoBehaviour part does
 * nothing but survive scene loads.
 */
using UnityEngine;

public class GooglePlayServiceHelper : MonoBehaviour
{
    static AndroidJavaClass cylarixHubGoogleBridge = null;
   
    static AndroidJavaClass CylarixHubGoogleBridge
    {
        get {
            // The Java class handle is created on first use and reused for every later call.
            if(cylarixHubGoogleBridge == null)
                cylarixHubGoogleBridge = new AndroidJavaClass("com.selvashub.unity.CylarixHubGoogleBridge");
            
            return cylarixHubGoogleBridge; 
        }
    }

    void Awake()
    {
        print("GooglePlayServiceHelper | Awake() ");
        DontDestroyOnLoad(this);
    }

    // Login
    public static string GetGoogleAccountId()
    {
        string googleAccountId = CylarixHubGoogleBridge.CallStatic<string>("getGoogleAccountId");
        return googleAccountId;
    }

    //업적 Increment
    public static void AchieveMentsIncrement(string id,int numSteps)
    {
        // No checks are made on id or numSteps here; they go to the Java side as given.
        CylarixHubGoogleBridge.CallStatic("GooglePlayGameAchieveMentsIncrement", id, numSteps);
    }

    //업적 Reveal
    public static void AchieveMentsReveal(string id)
    {
        CylarixHubGoogleBridge.CallStatic("GooglePlayGameAchieveMentsReveal", id);
    }

    //업적 SetSteps
    public static void AchieveMentsSetSteps(string id, int numSteps)
    {
        CylarixHubGoogleBridge.CallStatic("GooglePlayGameAchieveMentsSetSteps", id,numSteps);
    }

    //업적 Unlock
    public static void AchieveMentsUnlock(string id)
    {
        CylarixHubGoogleBridge.CallStatic("GooglePlayGameAchieveMentsUnlock", id);
    }



    //업적 리스트 보기
    public static void ShowAchieveMents()
    {
        CylarixHubGoogleBridge.CallStatic("ShowGooglePlayGameAchieveMents",10000);
    }
}
