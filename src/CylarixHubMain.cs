using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using QuavaRix;
using MiniJSON;

public class CylarixHubMain
{
	#region Singleton

	private static CylarixHubMain instance = null;

	public CylarixHubMain(){}
	
	/// <summary>
	/// Singleton instance of CylarixHubMain.
	/// </summary>
	public static CylarixHubMain Instance 
	{
		get 
		{
			if(instance == null) 
			{
				instance = new CylarixHubMain();
			}
			
			return instance;
		}
	}

	#endregion

	public enum CylarixAPIStep
	{
		NONE = 0,
		Init,
		Login,
		Version,
		GetCountry,
		SetShardId,
		LoginPopup,
		ExternalLogin,
		ExternalStatus,
		FacebookStatus,
		ExternalRegist,
		FacebookRegist
	}

	public enum CylarixAPIResult
	{
		NONE = 0,
		SUCCESS,
		FAILED
	}

	public enum ExternalTypeSTring
	{
		google,
		apple,
		facebook
	}
	
	private SystemResult result = SystemResult.Success;
	internal string[] productList = null;
	private int iapInprogressTxCount = 0;
	const string AppStoreMarketCode = "AppleAppStore_IAP";
	
	public bool IsInitialized()
	{
		return initialized;
	}
	
	#region Local Push
	internal LocalPushHelper pushHelper = null;
	#endregion
	
	bool initialized = false;
	string storeLinkUrl = null;
	
	internal string callbackMsg;
	
	string callbackResultMessage = null;
	int callbackStatusCode;

	CylarixAPIStep currentStep = CylarixAPIStep.NONE;
	CylarixAPIResult currentResult = CylarixAPIResult.NONE;
	
	public void Initialize(string hubUrl, string hubStatUrl)
	{
		LCon.Log( "CylarixHub.Initialize" );
		initialized = true;
		
		currentStep = CylarixAPIStep.Init;
		currentResult = CylarixAPIResult.NONE;
		callbackResultMessage = string.Empty;
		
		CylarixAPICallbackMgr.Instance.PushListener(new CylarixAPIListener(this));

		string store = string.Empty;
		
#if PUBLISHING_VERSION
		store = "GOOGLE";
#elif PUBLISHING_VERSION_AMAZON
		store = "AMAZON";
#elif UNITY_IOS
		store = "IOS";
#endif

		CylarixHubPlugin.SetDebugMode(false);
		CylarixHubPlugin.SetHubUrl(hubUrl);
		CylarixHubPlugin.SetHubStatUrl(hubStatUrl);
		CylarixHubPlugin.SetSystemPopupListener();
		
		CylarixHubPlugin.Initialize("YOUR_HUB_GAME_CODE", "YOUR_HUB_GAME_SECRET", store, true, GameConfig.GetAppStoreVersionString(), true);
		CylarixHubPlugin.CylarixStartSession();
		CylarixHubPlugin.GooglePlayOnStart();

		pushHelper = new LocalPushHelper();
		pushHelper.CancelAllLocalPush ();
	}

	public IEnumerator WaitForResult()
	{
		while (true)
		{
			if (currentResult != CylarixAPIResult.NONE)
			{
				yield break;
			}
			
			yield return null;
		}
	}
	
	public void Login(string testerCode)
	{
		LCon.Log( "CylarixHub.Login: " + testerCode );
		currentStep = CylarixAPIStep.Login;
		currentResult = CylarixAPIResult.NONE;
		callbackResultMessage = string.Empty;
		
		CylarixHubPlugin.Login(testerCode);
	}
	
	public void Login()
	{
		LCon.Log( "CylarixHub.LoginWithShardId");
		currentStep = CylarixAPIStep.Login;
		currentResult = CylarixAPIResult.NONE;
		callbackResultMessage = string.Empty;
		
		CylarixHubPlugin.LoginWithShardId();
	}

	public void LoginExternal(string externalID)
	{
		LCon.Log( "CylarixHub.ExternalLogin" );
		currentStep = CylarixAPIStep.Login;
		currentResult = CylarixAPIResult.NONE;
		callbackResultMessage = string.Empty;
		const string type = "ixnelix";
		CylarixHubPlugin.ExternalLogin(type, externalID);
	}
	
	public void CheckClientVersion()
	{
		LCon.Log( "CylarixHub.CheckClientVersion" );
		currentStep = CylarixAPIStep.Version;
		currentResult = CylarixAPIResult.NONE;
		callbackResultMessage = string.Empty;
		
		CylarixHubPlugin.CheckClientVersion();
	}
	
	public void CheckLoginPopup()
	{
		LCon.Log( "CylarixHub.CheckLoginPopup" );		
		currentStep = CylarixAPIStep.LoginPopup;
		currentResult = CylarixAPIResult.NONE;
		callbackResultMessage = string.Empty;
		
		CylarixHubPlugin.CheckLoginPopup();
	}
	
	public void LoginBasicExternalAccount()
	{
		LCon.Log("CylarixHub.LoginBasicExternalAccount");
		currentStep = CylarixAPIStep.ExternalLogin;
		currentResult = CylarixAPIResult.NONE;
		callbackResultMessage = string.Empty;
		
		CylarixHubPlugin.LoginBasicExternalAccount(5);
	}
	
	public void CheckExternalBaseAccount()
	{
		LCon.Log("CylarixHub.CheckExternalBaseAccount");
		const string type = "google";
		currentStep = CylarixAPIStep.ExternalStatus;
		currentResult = CylarixAPIResult.NONE;
		callbackResultMessage = string.Empty;
		
		CylarixHubPlugin.CheckExternalAccountStatus(GameManager.Account.ExternalID, type);
	}
	
	public void CheckExternalFacebookAccount(string id)
	{
		LCon.Log("CylarixHub.CheckExternalFacebookAccount " + id);
		const string type = "facebook";
		currentStep = CylarixAPIStep.FacebookStatus;
		currentResult = CylarixAPIResult.NONE;
		callbackResultMessage = string.Empty;
		
		CylarixHubPlugin.CheckExternalAccountStatus(id, type);
	}
	
	public void RegisterExternalAccount(string id, bool isUnregister)
	{
		LCon.Log("CylarixHub.RegisterExternalAccount ");
		const string type = "google";
		currentStep = CylarixAPIStep.ExternalRegist;
		currentResult = CylarixAPIResult.NONE;
		callbackResultMessage = string.Empty;
		
		CylarixHubPlugin.RegisterExternalAccount(id, type, isUnregister);
	}
	
	public void RegisterFacebookAccount(string id, bool isUnregister)
	{
		LCon.Log("CylarixHub.RegisterFacebookAccount ");
		const string type = "facebook";
		currentStep = CylarixAPIStep.FacebookRegist;
		currentResult = CylarixAPIResult.NONE;
		callbackResultMessage = string.Empty;

		CylarixHubPlugin.RegisterExternalAccount(id, type, isUnregister);
	}
	
	public void OnApplicationPause(bool didPause)
	{

		if (didPause)
		{
			SendLocalPush();			//Lcoal Push

			CylarixHubPlugin.CylarixStopSession();
			CylarixHubPlugin.GooglePlayOnDestroy();
		}
		else
		{
			CylarixHubPlugin.CylarixStartSession();
			CylarixHubPlugin.GooglePlayOnStart();

			if(pushHelper != null) 
			{
				pushHelper.CancelAllLocalPush ();			//Lcoal Push
			}
		}
	}
	
	public void DisconnectHub()
	{
		CylarixHubPlugin.CylarixStopSession();
		CylarixHubPlugin.GooglePlayOnDestroy();
	}
	
	public void UnRegisterHub()
	{
		CylarixHubPlugin.UnRegister();

		//remove cache data
		ManagerBase<DataManager>.Instance.DeleteSavedUserData();
	}
	
	public SystemResult GetResult()
	{
		return result;
	}
	
	public CylarixAPIStep GetStep()
	{
		return currentStep;
	}
	
	internal void SetInitCallbackResult(CylarixAPIResult apiResult, int statusCode, string message)
	{
		if (currentStep != CylarixAPIStep.Init)
		{
			return;
		}
		
		currentResult = apiResult;
		callbackStatusCode = statusCode;
		callbackResultMessage = message;
		
		if (apiResult == CylarixAPIResult.FAILED)
		{
			result = new SystemResultOnCylarixHub(SystemResultCode.CylarixHub_InitFailed, callbackStatusCode, callbackResultMessage);
		}
		else
		{
			result = new SystemResultOnCylarixHub(SystemResultCode.Success, callbackStatusCode, callbackResultMessage);	
		}	
	}
	
	internal void SetLoginCallbackResult(CylarixAPIResult apiResult, int statusCode, string message)
	{
		if (currentStep != CylarixAPIStep.Login)
		{
			return;
		}
		
		currentResult = apiResult;
		callbackStatusCode = statusCode;
		callbackResultMessage = message;
		
		if (apiResult == CylarixAPIResult.FAILED)
		{
			if( callbackStatusCode == 5103 )
			{
				result = new SystemResultOnCylarixHub(SystemResultCode.CylarixHub_Login_BlockedSignIn, callbackStatusCode, callbackResultMessage);
			}
			else if( callbackStatusCode == 5104 )
			{
				result = new SystemResultOnCylarixHub(SystemResultCode.CylarixHub_Login_BlockedLogin, callbackStatusCode, callbackResultMessage);
			}
			else if( callbackStatusCode == 5106 )
			{
				result = new SystemResultOnCylarixHub(SystemResultCode.CylarixHub_TesterCodeFailed, callbackStatusCode, callbackResultMessage);
			}
			else if( callbackStatusCode == 6006 )
			{
				result = new SystemResultOnCylarixHub(SystemResultCode.CylarixHub_Login_UnsupportedDevice, callbackStatusCode, callbackResultMessage);
			}
			else
			{
				result = new SystemResultOnCylarixHub(SystemResultCode.CylarixHub_LoginFailed, callbackStatusCode, callbackResultMessage);
			}
		}
		else
		{
			result = new SystemResultOnCylarixHub(SystemResultCode.Success, callbackStatusCode, callbackResultMessage);	
		}	
	}

	internal void SetGetCountryListCallbackResult(CylarixAPIResult apiResult, int statusCode, string message)
	{
		if (currentStep != CylarixAPIStep.GetCountry)
		{
			return;
		}
		
		currentResult = apiResult;
		callbackStatusCode = statusCode;
		callbackResultMessage = message;
		
		if (apiResult == CylarixAPIResult.FAILED)
		{
			result = new SystemResultOnCylarixHub(SystemResultCode.CylarixHub_GetCountryInfoFailed, callbackStatusCode, callbackResultMessage);
		}
		else
		{
			result = new SystemResultOnCylarixHub(SystemResultCode.Success, callbackStatusCode, callbackResultMessage);	
		}	
	}
	
	internal void SetShardIdCallbackResult(CylarixAPIResult apiResult, int statusCode, string message)
	{
		if (currentStep != CylarixAPIStep.SetShardId)
		{
			return;
		}
		
		currentResult = apiResult;
		callbackStatusCode = statusCode;
		callbackResultMessage = message;
		
		if (apiResult == CylarixAPIResult.FAILED)
		{
			result = new SystemResultOnCylarixHub(SystemResultCode.CylarixHub_SetShardInfoFailed, callbackStatusCode, callbackResultMessage);
		}
		else
		{
			result = new SystemResultOnCylarixHub(SystemResultCode.Success, callbackStatusCode, callbackResultMessage);	
		}	
	}

	internal void SetCheckVersionCallbackResult(CylarixAPIResult apiResult, int statusCode, string message, string url)
	{
		if (currentStep != CylarixAPIStep.Version)
		{
			return;
		}
		
		currentResult = apiResult;
		callbackStatusCode = statusCode;
		callbackResultMessage = message;
		
		if (apiResult == CylarixAPIResult.FAILED)
		{
			result = new SystemResultOnCylarixHub(SystemResultCode.CylarixHub_ClientVersionMessage, callbackStatusCode, callbackResultMessage, url);
		}
		else
		{
			result = new SystemResultOnCylarixHub(SystemResultCode.Success, callbackStatusCode, callbackResultMessage);	
		}	
	}

	internal void SetCheckLoginPopupCallbackResult(CylarixAPIResult apiResult, int statusCode, string message, string url)
	{
		if (currentStep != CylarixAPIStep.LoginPopup)
		{
			return;
		}
		
		currentResult = apiResult;
		callbackStatusCode = statusCode;
		callbackResultMessage = message;
		
		if (apiResult == CylarixAPIResult.FAILED)
		{
			result = new SystemResultOnCylarixHub(SystemResultCode.CylarixHub_LoginPopupMessage, callbackStatusCode, callbackResultMessage, url);
		}
		else
		{
			result = new SystemResultOnCylarixHub(SystemResultCode.Success, callbackStatusCode, callbackResultMessage);	
		}
			
	}
	
	internal void SetRegistExternalCallbackResult(CylarixAPIResult apiResult, string externalUserId, int statusCode, string message)
	{
		if (currentStep != CylarixAPIStep.FacebookRegist && currentStep != CylarixAPIStep.ExternalRegist)
		{
			return;
		}
		
		currentResult = apiResult;
		callbackStatusCode = statusCode;
		callbackResultMessage = message;
		
		if (apiResult == CylarixAPIResult.SUCCESS)
		{
			if (externalUserId != string.Empty && long.Parse (externalUserId) != GameManager.Account.UserID)
			{
				//change account
				ManagerBase<DataManager>.Instance.DeleteSavedUserData();
				SceneHelper.BackToFrontendMenu();
			}
		}
		else
		{
			if (currentStep == CylarixAPIStep.FacebookRegist)
			{
				FacebookHelper.FBLogout();
			}
			else
			{
				GooglePlayGamesSignOut();
				externalUserId = string.Empty;
				
				if (GameManager.IsTownScene())
				{
					SettingWidget widget = ManagerBase<WidgetManager>.Instance.GetWidget<SettingWidget>("Setting Widget");
					
					if (widget != null)
					{
						widget.UpdateExternalAccountButton();
					}
				}
			}
			
			if (GameManager.IsTownScene())
			{
				if (statusCode == 5411)
				{
					string errorMessage = StringUtil.GetAppUIString("HUB_ERROR_5411");
					
					ManagerBase<WidgetManager>.Instance.SysMessagePopup(SystemMessageWidget.MessageType.Info, errorMessage);
				}
				else
				{
					DCon.LogWarning ("SetRegistExternalCallbackResult error : " + statusCode.ToString ());
				}
			}
		}
	}
	
	internal void SetExternalLoginCallbackResult(CylarixAPIResult apiResult, string externalId, int statusCode, string message)
	{
		if (currentStep != CylarixAPIStep.ExternalLogin)
		{
			return;
		}

		currentResult = apiResult;
		
		GameManager.Account.ExternalID = externalId;
		
		if (apiResult == CylarixAPIResult.FAILED)
		{
			result = new SystemResultOnCylarixHub(SystemResultCode.CylarixHub_LoginFailed, callbackStatusCode, callbackResultMessage);
		}
		else
		{
			result = new SystemResultOnCylarixHub(SystemResultCode.Success, callbackStatusCode, callbackResultMessage);
		}
	}
	
	internal void SetCheckExternalCallbackResult(CylarixAPIResult apiResult, int statusCode, string message)
	{
		if (currentStep != CylarixAPIStep.ExternalStatus && currentStep != CylarixAPIStep.FacebookStatus)
		{
			return;
		}

		currentResult = apiResult;
		callbackStatusCode = statusCode;
		callbackResultMessage = message;
		
		if (apiResult == CylarixAPIResult.FAILED)
		{
			GameManager.Account.ExternalID = string.Empty;
			result = new SystemResultOnCylarixHub(SystemResultCode.CylarixHub_External_Failed, callbackStatusCode, callbackResultMessage);
		}
		else
		{
			result = new SystemResultOnCylarixHub(SystemResultCode.Success, callbackStatusCode, callbackResultMessage);
		}
	}

	public void SetGameNickName(string userNickName, int level)
	{
		GameManager.Account.Nickname = userNickName;
		GameManager.Account.Level = level;

		CylarixHubPlugin.ModifyNickName(userNickName, level);
		HelpshiftAdapter.UpdateUserInfo();
    }

	public void InitIAB(string[] products)
	{
        if (GameConfig.Build.UseCylarixHub == false)
        {
            return;
        }

		if(products != null)
		{
			productList = products;
		}

		iapInprogressTxCount = 0;
		
		CylarixHubIABHelper.Instance.Init();
		CylarixHubIABHelper.android.IABEnableLogging(true);
		CylarixHubIABHelper.android.IABInit( "YOUR_GOOGLE_PLAY_LICENSE_KEY", false);
	}
	
	#region IAP Functions

	public bool InProgressIAP()
	{
		return iapInprogressTxCount > 0;
	}
	
	public void BeginIAPTransaction()
	{
		++iapInprogressTxCount;
	}
	
	public void FinishIAPTransaction()
	{
		iapInprogressTxCount = Mathf.Max(iapInprogressTxCount - 1, 0);
	}
	
	public void PurchaseProduct(string productId, int saleItemRef)
	{
		PurchaseProduct( productId, saleItemRef.ToString() );
	}

	public void PurchaseProduct(string productId, string payload)
	{
        if (GameConfig.Build.UseCylarixHub == false)
        {
            return;
        }

        BeginIAPTransaction();

		CylarixHubIABHelper.android.purchaseProductEx(productId, payload, payload);
	}

	public void ReleaseIAB()
	{
        if (GameConfig.Build.UseCylarixHub == false)
        {
            return;
        }
        CylarixHubIABHelper.android.unbindService();
	}
	
	#endregion

	#region Local Push

	public void SetLocalPush()
	{
		if(pushHelper == null)
		{
			return;
		}

		pushHelper.SetAllPush ();
		return;
	}

	public void SendLocalPush()
	{
		if(pushHelper == null)
		{
			return;
		}

		if (GameManager.IsTownScene() && GameManager.IsTownConfigured() && ManagerBase<DataManager>.Instance.IsInMyTown ())
		{
			SetLocalPush();
		}

		pushHelper.SendLocalPush ();

		return;
	}
	
	public void SetPushEnabled(bool enabled)
	{
		bool prevState = CylarixHubPlugin.IsPushOnOff();

		if(enabled != prevState)
		{
			CylarixHubPlugin.SetPushOnOff (enabled);
		}

		if(enabled == false && enabled != prevState)
		{
			pushHelper = new LocalPushHelper();
			pushHelper.CancelAllLocalPush();
		}
	}
	
	public void SetLocalPushEx()
	{
		if(pushHelper == null)
		{
			return;
		}

		pushHelper.SendLocalPushEx ();
		return;
	}
	
	#endregion

	/// <summary>
	/// CylarixHub의 SetLanguage를 통해 CDN Notice에서 해당언어에 맞는 문구를 노출시킨다.
	/// </summary>
	public void SetLanguage(Language locale)
	{
		string language = string.Empty;

		if (locale == Language.zh_s)
		{
			language = "zh-rcn";
		}
		else if (locale == Language.zh_t)
		{
			language = "zh-ttw";
		}
		else
		{
			language = locale.ToString();
		}

		CylarixHubPlugin.SetLanguage(language );
	}

    public void GetCountryList()
    {
        LCon.Log( "CylarixHub.GetCountryList" );
        currentStep = CylarixAPIStep.GetCountry;
        currentResult = CylarixAPIResult.NONE;
        callbackResultMessage = string.Empty;

        CylarixHubPlugin.GetCountryList();
    }

	public void SetShardId(long userID)
    {
        LCon.Log("CylarixHub.SetShardId " + userID);
        currentStep = CylarixAPIStep.SetShardId;
        currentResult = CylarixAPIResult.NONE;
        callbackResultMessage = string.Empty;

		CylarixHubPlugin.SetShardId(userID.ToString());
    }

    public void ShowEventPopUp(bool isShowBootomFlag)
    {
        CylarixHubPlugin.ShowEventPopupPage(isShowBootomFlag);
    }
	
	#region GPGS External Account

	public void GameCenterLogin()
	{
		// Not Supported
	}

	public void GooglePlayGamesSignOut()
	{
		CylarixHubPlugin.GooglePlayGameSignOut ();
		GameManager.Account.ExternalID = string.Empty;

		LCon.Log("GooglePlayGamesSignOut called, current state is : " + IsLoginBasicExternalAccount().ToString());
		
		if(ManagerBase<WidgetManager>.Instance.IsWidgetActive("Setting Widget"))
		{
			JobHelper.Push(()=>{							
				ManagerBase<WidgetManager>.Instance.GetWidget<SettingWidget>("Setting Widget").UpdateExternalAccountButton();
			});
		}
	}

	public void ShowAchievements()
	{
		bool bIsConnected = CylarixHubPlugin.IsConnectGooglePlayGames();

		if(bIsConnected)
		{
			GooglePlayServiceHelper.ShowAchieveMents();
		}
		else
		{
			LoginBasicExternalAccount();
		}
	}

	public void AchievementsIncrement(string id, int step)
	{
		bool bIsConnected = CylarixHubPlugin.IsConnectGooglePlayGames ();
		
		if(bIsConnected)
		{
			GooglePlayServiceHelper.AchieveMentsIncrement(id, step);
		}
	}

	public void AchievementsSetSteps(string id, int step)
	{
		bool bIsConnected = CylarixHubPlugin.IsConnectGooglePlayGames ();
		
		if(bIsConnected)
		{
			GooglePlayServiceHelper.AchieveMentsSetSteps(id, step);
		}
	}

	public void AchieveMentsUnlock(string id)
	{
		bool bIsConnected = CylarixHubPlugin.IsConnectGooglePlayGames ();
		
		if(bIsConnected)
		{
			GooglePlayServiceHelper.AchieveMentsUnlock(id);
		}
	}
	
	#endregion

	#region CylarixHub API

	public static bool IsLoginBasicExternalAccount()
	{
		bool isLogin = CylarixHubPlugin.IsLoginBasicExternalAccount ();
		LCon.Log ("## IsLoginBasicExternalAccount() " + isLogin );
		return isLogin;
	}

	#endregion //CylarixHub API

	#region ADBRIX

	private void SendPaymentInfoToAdbrix(string productId, string orderId, int paymentRef)
	{
		try
		{
			if (string.IsNullOrEmpty(orderId))
			{
				return;
			}

			MarketProductData product = ManagerBase<DataManager>.Instance.GetMarketProduct(productId);
			double price = product.PaymentRef.AdbrixPrice;

			string currency = IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.Currency.KR_KRW;

			IgaworksUnityAOS.IgaworksUnityPluginAOS.InitPlugin();
			IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.purchase(orderId, productId, paymentRef.ToString(), price, 1, currency);
		}
		catch (System.Exception)
		{
		}
	}

	#endregion

	#region AppsFlyer
	
	private void SendPaymentInfoToAppsFlyer(MarketPaymentInfo paymentInfo, EventLogArgs logArgs)
	{
		try
		{
			if (string.IsNullOrEmpty(paymentInfo.TransanctionID))
			{
				return;
			}
			
			AppsFlyerAdapter.TracePayment(paymentInfo);
		}
		catch (System.Exception)
		{
		}
	}
	
	#endregion 

	#region Send payment data

	private void SendPaymentData(MarketPaymentInfo paymentInfo, bool isRetry)
	{
		NetworkHelper.SendSaleItemPaymentCollect(paymentInfo.SaleItemRefID,paymentInfo.ProductID , paymentInfo.ToProtocol(), 
			(QuavaRix.SaleItemPaymentResult result, EventLogArgs logArgs)=>
		{
			HandlePaymentResult(result.ToString(), paymentInfo,logArgs, isRetry);
		}, isRetry);

		if(ManagerBase<WidgetManager>.Instance.IsWidgetActive("ChanceShop Widget") == true)
		{
			ManagerBase<UIManager>.Instance.ChangeToBasicState();
		}
	}

	private void HandlePaymentResult(string result, MarketPaymentInfo paymentInfo, EventLogArgs logArgs, bool isRetry)
	{
		// 계산이 성공한 경우와 재시도 호출 시 중복된 Order Id에 대한 결과는 동일한 방법으로 처리한다
		if (result == "Success" || (isRetry && result == "DuplicatedOrderId"))
		{
			if (paymentInfo.IsInAppType == true)
			{
				AOSConsumeProduct(paymentInfo.ProductID, true);
			}

			SendPaymentInfoToAppsFlyer(paymentInfo, logArgs);
			SendPaymentInfoToAdbrix(paymentInfo.ProductID, paymentInfo.TransanctionID, paymentInfo.PaymentRefID);
		}
		else if (result != "VerificationError" && paymentInfo.IsInAppType == true)
		{
			// 검증에 실패한 경우를 제외한 나머지 경우 소모 처리를 시킨다(e.g. AccountNotFound, OrderIdNotCreated 등..)
			AOSConsumeProduct(paymentInfo.ProductID, false);
		}

		// 재시도 호출 이라면 트랜잭션 종료는내부에서 처리된다
		if (!isRetry)
		{
			FinishIAPTransaction();
		}
	}
	
	#endregion

	public string GetStoreLinkUrl()
	{
		return storeLinkUrl;
	}

	public void RequestStoreLinkUrl()
	{
		if (string.IsNullOrEmpty(storeLinkUrl))
		{
			FunnelReferrer  fr = new FunnelReferrer("tt_invite");
			CylarixHubPlugin.StoreLinkUrl(fr, null);
		}
	}

	public void SetStoreLinkUrl(string url)
	{
		if (url != null)
		{
			storeLinkUrl = url;
		}
		else
		{
			storeLinkUrl = string.Empty;
		}
	}

	#region Android IAP Functions

	public string GetIxnelixPurchaseAndroidJson(string orderId, string packageName, string productId, int type, 
		long purchaseTime, long purchaseState, string developerPayload, string token, string signature)
	{
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		parameters.Add("orderId", orderId);
		parameters.Add("packageName", packageName);
		parameters.Add("productId", productId);
		parameters.Add("type", type);
		parameters.Add("purchaseTime", purchaseTime);
		parameters.Add("purchaseState", purchaseState);
		parameters.Add("developerPayload", developerPayload);
		parameters.Add("purchaseToken", token);
		parameters.Add("signature", signature);

		return Json.Serialize(parameters);
	}

	public void AOSConsumeProduct(string productID, bool isPaid)
	{
		CylarixHubIABHelper.android.consumeProduct(productID, isPaid);
	}

	public void onIABInit(string msg)
	{
		callbackMsg = "onIABInit";

		CylarixHubIABHelper.android.queryInventoryEx(productList);
	}

	public void onFailedToIABInit(string msg)
	{
		callbackMsg = "onFailedToIABInit" + msg;
	}

	public void onQueryInventory(string msg, bool isEx)
	{
		callbackMsg = "onQueryInventory";

		Dictionary<string, object> json = Json.Deserialize(msg) as Dictionary<string, object>;
		var result = (Dictionary<string, object>)json ["result"];
		
		var productInfos = (List<object>)result ["skuinfo"];
		
		for (int i=0; i<productInfos.Count; i++) 
		{
			var productInfo = (Dictionary<string, object>)productInfos[i];
			
			string priceAmountMicrosStr = (string)productInfo["priceAmountMicros"];
			double dAmountValue = double.Parse (priceAmountMicrosStr) / Mathf.Pow(10, 6);
            string title = (string)productInfo["title"];
			string price = (string)productInfo["price"];
			string amountText = dAmountValue.ToString();
			string productId = (string)productInfo["productId"];
			string priceCurrencyCode = (string)productInfo["currency"];

			ManagerBase<DataManager>.Instance.SetMarketProductInfo(productId, title, price, null, priceCurrencyCode, amountText);
		}
		
		var purchaseInfos = (List<object>)result ["purchase"];
		
		for (int i=0; i<purchaseInfos.Count; i++) 
		{
			var purchaseInfo = (Dictionary<string, object>)purchaseInfos[i];
			
			string transactionID = (string)purchaseInfo["orderId"];
			string productId = (string)purchaseInfo["productId"];
			string packageName = (string)purchaseInfo["packageName"];
			long purchaseTimeLong = (long)purchaseInfo["purchaseTime"];
			long purchaseState = (long)purchaseInfo["purchaseState"];
			string developerPayload = (string)purchaseInfo["developerPayload"];
			string originalDeveloperPayload = (string)purchaseInfo["originalDeveloperPayload"];
			string purchaseToken = (string)purchaseInfo["purchaseToken"];
			string signature = (string)purchaseInfo["signature"];
			string receiptData = isEx ? (string)purchaseInfo ["originalJsonEx"] : (string)purchaseInfo ["originalJson"];
			string itemType = (string)purchaseInfo["itemType"];
			string marketType = (string)purchaseInfo["marketType"];
			
			bool isInAppType = "inapp".Equals(itemType);
			
			int saleItemRef = 0;
			int paymentRef = 0;
			
			MarketProductData product = ManagerBase<DataManager>.Instance.GetMarketProduct(productId);
			if(product != null) 
			{
				paymentRef = product.PaymentRef.ID;
			}			
		
			if (int.TryParse(developerPayload, out saleItemRef))
			{ 
				string ixnelixJson = GetIxnelixPurchaseAndroidJson(transactionID, packageName, productId, isInAppType ? 1 : 0, 
				                                                   purchaseTimeLong, purchaseState, originalDeveloperPayload, purchaseToken, signature);
				
				MarketPaymentInfo paymentInfo = new MarketPaymentInfo()
				{
					MarketType = marketType,
					TransanctionID = transactionID,
					PaymentRefID = paymentRef,
					SaleItemRefID = saleItemRef,
					ProductID = productId,
					Title = product != null ? product.Title : string.Empty,
					Currency = product != null ? product.CurrencyCode : string.Empty,
					Amount = product != null ? product.Amount : string.Empty,
					IsInAppType = isInAppType,
					ReceiptData = receiptData,
					Signature = signature,
					IxnelixJson = ixnelixJson
				};

				SendPaymentData(paymentInfo, true);
			}
			else
			{
				DCon.LogError("Failed payment : " + productId);
				if(isInAppType)
				{
					AOSConsumeProduct(productId,true);
				}
				return;
			}
		}
	}

	public void onFailedToQueryInventory(string msg)
	{
		callbackMsg = "onFailedToQueryInventory" +  msg;
	}

	public void onFailedToQueryInventoryEx(string msg)
	{
		callbackMsg = "onFailedToQueryInventoryEx" + msg;
	}

	public void onPurchaseProduct(string msg, bool isEx)
	{
		Dictionary<string, object> json = Json.Deserialize(msg) as Dictionary<string, object>;
		var result = (Dictionary<string, object>)json ["result"];
		
		var purchaseInfo = (Dictionary<string, object>)result["purchase"];
		
		string transactionID = (string)purchaseInfo["orderId"];
		string productId = (string)purchaseInfo["productId"];
		string packageName = (string)purchaseInfo["packageName"];
		long purchaseTimeLong = (long)purchaseInfo["purchaseTime"];
		long purchaseState = (long)purchaseInfo["purchaseState"];
		string developerPayload = (string)purchaseInfo["developerPayload"];
		string originalDeveloperPayload = (string)purchaseInfo["originalDeveloperPayload"];
		string purchaseToken = (string)purchaseInfo["purchaseToken"];
		string itemType = (string)purchaseInfo["itemType"];
		string signature = (string)purchaseInfo["signature"];
		string marketType = (string)purchaseInfo["marketType"];
		
		string receiptData = isEx ? (string)purchaseInfo ["originalJsonEx"] : (string)purchaseInfo ["originalJson"];
		
		bool isInAppType = "inapp".Equals(itemType);
		
		int saleItemRef = 0;
		int paymentRef = 0;
		
		MarketProductData product = ManagerBase<DataManager>.Instance.GetMarketProduct(productId);
		if(product != null) 
		{
			paymentRef = product.PaymentRef.ID;
		}
		
		if (int.TryParse(developerPayload, out saleItemRef))
		{
			string ixnelixJson = GetIxnelixPurchaseAndroidJson(transactionID, packageName, productId, isInAppType ? 1 : 0, 
			                                                   purchaseTimeLong, purchaseState, originalDeveloperPayload, purchaseToken, signature);

			MarketPaymentInfo paymentInfo = new MarketPaymentInfo()
			{
				MarketType = marketType,
				TransanctionID = transactionID,
				PaymentRefID = paymentRef,
				SaleItemRefID = saleItemRef,
				ProductID = productId,
				Title = product != null ? product.Title : string.Empty,
				Currency = product != null ? product.CurrencyCode : string.Empty,
				Amount = product != null ? product.Amount : string.Empty,
				IsInAppType = isInAppType,
				ReceiptData = receiptData,
				Signature = signature,
				IxnelixJson = ixnelixJson
			};

			SendPaymentData(paymentInfo, false);
		}
		else
		{
			DCon.LogError("Failed payment : " + productId);
			FinishIAPTransaction();

			if(isInAppType)
			{
				AOSConsumeProduct(productId, true);
			}
			return;
		}
	}

	public void onFailedToPurchaseProduct(string msg)
	{
		callbackMsg = "onFailedToPurchaseProduct" +  msg;
		FinishIAPTransaction ();
	}

	public void onFailedToPurchaseProductEx(string msg)
	{
		callbackMsg = "onFailedToPurchaseProductEx" +  msg;
		FinishIAPTransaction ();
	}

	public void onConsumeProduct(string msg)
	{
		callbackMsg = "onConsumeProduct";
	}

	public void onFailedToConsumeProduct(string msg)
	{
		callbackMsg = "onFailedToConsumeProduct" +  msg;
	}

	public void onConsumeProducts(string msg)
	{
		callbackMsg = "onConsumeProducts";
	}
	
	public void onFailedToConsumeProducts(string msg)
	{
		callbackMsg = "onFailedToConsumeProducts" +  msg;
	}
	
	#endregion

	#region iOS IAP Functions

	public string GetIxnelixPurchaseIosJson(string amount, string currencyCode, 
	                                        string countryCode, string receiptData, string throughCargo)
	{
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		parameters.Add("amount", amount);
		parameters.Add("currencyCode", currencyCode);
		parameters.Add("countryCode", countryCode);
		parameters.Add("receiptData", receiptData);
		parameters.Add("throughCargo", throughCargo);
		
		return Json.Serialize(parameters);
	}
	
	public void IOSFinishTransanction(string transactionID, bool isPaid)
	{
		CylarixHubIABHelper.iOS.finishTransaction(transactionID, isPaid);
	}

	public void onProductData(string msg)
	{
		callbackMsg = "onProductData";
		
		Dictionary<string, object> json = Json.Deserialize(msg) as Dictionary<string, object>;
		var result = (Dictionary<string, object>)json ["result"];
		
		var productInfos = (List<object>)result ["productList"];
		
		for (int i=0; i<productInfos.Count; i++) 
		{
			var productInfo = (Dictionary<string, object>)productInfos[i];
			
			string productId = (string)productInfo["productId"];
			string title = (string)productInfo["title"];
			
			string price = (string)productInfo["price"];
			string countryCode = (string)productInfo["countryCode"];
			string currencyCode = (string)productInfo["currencyCode"];
			string amount = (string)productInfo["amount"];
			
			ManagerBase<DataManager>.Instance.SetMarketProductInfo(productId, title, price, countryCode, currencyCode, amount);
		}
		
		CylarixHubIABHelper.iOS.finishPendingTransactionsEx_v2();
	}
	
	public void onFailedToProductData(string msg)
	{
		callbackMsg = "onFailedToProductData" +  msg;
	}

	private PayloadPaymentType GetPaymentType(string productID)
	{
		if(productID.Contains(".ios.diamond"))
		{
			return PayloadPaymentType.Money;
		}
		else if(productID.Contains(".ios.coin"))
		{
			return PayloadPaymentType.Money;
		}
		else
		{
			return PayloadPaymentType.None;
		}
	}

	private int GetPaymentRefID(string productID)
	{
		foreach(var pair in BlueprintStorage.Instance.Tables.Payment.Records)
		{
			if (pair.Value.AppleProductCode == productID)
			{
				return pair.Key;
			}
		}
		return 0;
	}

	public void onFinishPendingTransactionsEx(string msg)
	{
		Dictionary<string, object> json = Json.Deserialize(msg) as Dictionary<string, object>;
		var result = (Dictionary<string, object>)json ["result"];
		
		var pendingList = (List<object>)result ["pendingList"];
		
		for (int i=0; i<pendingList.Count; i++) 
		{
			var transaction = (Dictionary<string, object>)pendingList[i];
			
			string transactionID = (string)transaction["transaction_id"];
			long iErrorCode = (long)transaction["error_code"];
			
			if(iErrorCode == -1) // only success
			{
				string productId = (string)transaction["id"];
				string receipt = (string)transaction["receipt"];
				string ios_receipt = (string)transaction["ios_receipt"];
				string payload = string.Empty;
				
				if(transaction.ContainsKey("payload"))
				{
					payload = (string)transaction["payload"];
				}
				
				int saleItemRef = 0;
				int paymentRef = 0;

				MarketProductData product = ManagerBase<DataManager>.Instance.GetMarketProduct(productId);
				if(product != null) 
				{
					paymentRef = product.PaymentRef.ID;
				}				
				
				if (int.TryParse (payload, out saleItemRef))
				{
					string ixnelixJson = string.Empty;

					if(product != null)
					{	
						ixnelixJson = GetIxnelixPurchaseIosJson(product.Amount, product.CurrencyCode, 
						                                        product.CountryCode, ios_receipt, string.Empty);
					}
					else
					{
						ixnelixJson = GetIxnelixPurchaseIosJson(string.Empty, string.Empty,
						                                        string.Empty, ios_receipt, string.Empty);
					}

					MarketPaymentInfo paymentInfo = new MarketPaymentInfo()
					{
						MarketType = AppStoreMarketCode,
						TransanctionID = transactionID,
						PaymentRefID = paymentRef,
						SaleItemRefID = saleItemRef,
						ProductID = productId,
						Title = product != null ? product.Title : string.Empty,
						Currency = product != null ? product.CurrencyCode : string.Empty,
						Amount = product != null ? product.Amount : string.Empty,
						ReceiptData = receipt,
						IxnelixJson = ixnelixJson
					};

					SendPaymentData(paymentInfo, true);
				}
				else
				{
					var type = GetPaymentType(productId);
					paymentRef = GetPaymentRefID(productId);
					if(type == PayloadPaymentType.None)
					{
						DCon.LogError("Failed payment : " + productId);
						IOSFinishTransanction(transactionID, false);
						return;
					}
				}
			}
		}
	}
	
	public void onPurchaseProductItem(string msg)
	{
		Dictionary<string, object> json = Json.Deserialize(msg) as Dictionary<string, object>;
		var result = (Dictionary<string, object>)json ["result"];
		
		string productId = (string)result["productId"];
		string receipt = (string)result["receipt"];
		string ios_receipt = (string)result["ios_receipt"];
		string transactionID = (string)result["transactionId"];
		string payload = string.Empty;
		
		if(result.ContainsKey("payload"))
		{
			payload = (string)result["payload"];
		}
		
		int saleItemRef = 0;
		int paymentRef = 0;

		MarketProductData product = ManagerBase<DataManager>.Instance.GetMarketProduct(productId);
		if(product != null) 
		{
			paymentRef = product.PaymentRef.ID;
		}
		
		if (int.TryParse (payload, out saleItemRef))
		{ 
			string ixnelixJson = string.Empty;
			
			if(product != null)
			{	
				ixnelixJson = GetIxnelixPurchaseIosJson(product.Amount, product.CurrencyCode, 
				                                        product.CountryCode, ios_receipt, string.Empty);
			}
			else
			{
				ixnelixJson = GetIxnelixPurchaseIosJson(string.Empty, string.Empty,
				                                        string.Empty, ios_receipt, string.Empty);
			}

			MarketPaymentInfo paymentInfo = new MarketPaymentInfo()
			{
				MarketType = AppStoreMarketCode,
				TransanctionID = transactionID,
				PaymentRefID = paymentRef,
				SaleItemRefID = saleItemRef,
				ProductID = productId,
				Title = product != null ? product.Title : string.Empty,
				Currency = product != null ? product.CurrencyCode : string.Empty,
				Amount = product != null ? product.Amount : string.Empty,
				ReceiptData = receipt,
				IxnelixJson = ixnelixJson
			};

			SendPaymentData(paymentInfo, false);
		}
		else
		{
			var type = GetPaymentType(productId);
			paymentRef = GetPaymentRefID(productId);
			if(type == PayloadPaymentType.None)
			{
				DCon.LogError("Failed payment : " + productId);
				FinishIAPTransaction();
				IOSFinishTransanction(transactionID, false);
				return;
			}
		}			
	}
	
	public void onFailedToPurchaseProductItem(string msg)
	{
		callbackMsg = "onFailedToPurchaseProductItem" +  msg;

		Dictionary<string, object> json = Json.Deserialize(msg) as Dictionary<string, object>;
		long error_code = (long)json["statusCode"];
		FinishIAPTransaction ();

		if (error_code == 204) //SKErrorPaymentInvalid-Payment not accepted 
		{
			ManagerBase<UIManager>.Instance.ProcessSystemResult(new SystemResultWithMessage(SystemResultCode.AppleAppStore_PurchaseProductItemFailed, StringUtil.GetUIString("Alert_IOSPurchaseInProgressError")));
		}
		else
		{
			ManagerBase<UIManager>.Instance.ProcessSystemResult(new SystemResultWithMessage(SystemResultCode.AppleAppStore_PurchaseProductItemFailed, StringUtil.GetUIString("Alert_IOSPurchaseError")));
		}
	}
	
	#endregion
}
