/*
 * Captures all or part of the screen into a texture at the end of a frame, saves it as a PNG under
 * a per-platform path, and hands the path and texture to the caller. Capturing needs the Android
 * permission check to pass. It also needs the CaptureAndSave component found in Start, which
 * supplies the file prefix and the iOS camera roll transfer. While enabled, the component listens
 * to CaptureAndSave's static events, but only logs errors and successes.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class ScreenCapture : MonoBehaviour
{
	private CaptureAndSave snapShot;
	void Start ()
	{
		// Because this is set in Start, GetFileName and CopyToAlbum throw a null reference if used
		// before Start or when no CaptureAndSave is on this object.
		snapShot = GetComponent<CaptureAndSave> ();
	}

	/// <summary>
	/// Pairs with OnDisable, so the static events stop calling a disabled component and re-enabling
	/// does not add a second handler.
	/// </summary>
	void OnEnable ()
	{
		// Subscribe to CaptureAndSave events
		CaptureAndSaveEventListener.onError += OnError;
		CaptureAndSaveEventListener.onSuccess += OnSuccess;
		CaptureAndSaveEventListener.onScreenShotInvoker += OnScreenShot;
	}

	// Unsubscribe from the CaptureAndSave event when disabling this gameobject
	void OnDisable ()
	{
		// Unsubscribe from CaptureAndSave events
		CaptureAndSaveEventListener.onError -= OnError;
		CaptureAndSaveEventListener.onSuccess -= OnSuccess;
		CaptureAndSaveEventListener.onScreenShotInvoker -= OnScreenShot;
	}

	private void OnError (string error)
	{
		Debug.Log ("Error : " + error);
	}

	private void OnSuccess (string msg)
	{
		Debug.Log ("Success : " + msg);
	}

	private void OnScreenShot (Texture2D tex2D)
	{
	}

	private string GetFileName()
	{
		return snapShot.FILENAME_PREFIX + "_" + System.DateTime.Now.ToFileTime() + ".png";
	}

	private string GetIOSPath()
	{
		return System.IO.Path.Combine(Application.persistentDataPath, "Screenshots");
	}

	/// <summary>
	/// Makes sure the Screenshots folder exists; if it already does, deletes every PNG left in it.
	/// </summary>
	private void InitIOSStorage()
	{
		string folder = GetIOSPath();
		if (!System.IO.Directory.Exists(folder))
		{
			System.IO.Directory.CreateDirectory(folder);
		}
		else
		{
			string[] strFiles = System.IO.Directory.GetFiles(folder, "*.png");
			if(strFiles != null && strFiles.Length > 0)
			{
				for(int i = 0; i < strFiles.Length; ++i)
				{
					string filePath = System.IO.Path.Combine (folder, strFiles[i]);
					System.IO.File.Delete(filePath);
				}
			}
		}
	}

	private bool CheckAOSPermission()
	{
		// This calls into the Android player activity only on Android; the capture
		// methods call it on every platform, and other platforms need no permission.
		if(Application.platform != RuntimePlatform.Android)
			return true;
		AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		return activity.Call<bool>("CheckPermission");
	}

	public string GetFullPath(string path)
	{
		string strFullPath = path;
		if(string.IsNullOrEmpty(strFullPath))
		{
			string strFileName = GetFileName();
			switch(Application.platform)
			{
			case RuntimePlatform.Android:
				// Starts from persistentDataPath, which stays as the folder if the Java calls
				// throw; otherwise external storage's TownsTale folder, created by mkdirs,
				// replaces it.
				string folder = Application.persistentDataPath;
				try
				{
					using(AndroidJavaClass environment = new AndroidJavaClass("android.os.Environment"))
					{
						using(AndroidJavaObject obj = environment.CallStatic<AndroidJavaObject>("getExternalStorageDirectory"))
						{
							folder = obj.Call<string>("getPath");
							folder = System.IO.Path.Combine(folder, "TownsTale");
							AndroidJavaObject dir = new AndroidJavaObject("java.io.File", folder);
							dir.Call<bool>("mkdirs");
						}
					}
				}
				catch (System.Exception e)
				{
					ManagerBase<EventLogManager>.Instance.OnDotNetException (e, "ScreenCapture.GetFullPath");
				}
				
				strFullPath = System.IO.Path.Combine(folder, strFileName);
				break;

			case RuntimePlatform.IPhonePlayer:
				string ipath = GetIOSPath();
				strFullPath = System.IO.Path.Combine(ipath, strFileName);
				break;

			default:
				strFullPath = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop), strFileName);
				break;
			}
		}

		return strFullPath;
	}

	/// <summary>
	/// Returns false without capturing when the permission check fails; true only means the capture
	/// coroutine has started, and the file and callback come frames later.
	/// </summary>
	public bool CaptureFullScreen(GOAction<string, Texture2D> screenShotHandler)
	{
		if(!CheckAOSPermission())
		{
			return false;
		}

		// The path is fixed here, so the timestamp in the file name is the request time, not the
		// capture time.
		string strFullPath = GetFullPath (string.Empty);

		StartCoroutine (CaptureScreen (new Rect(0, 0, Screen.width, Screen.height), GOAction<Texture2D>.New (gameObject).OnLive((Texture2D a) => {
			byte[] bytes = a.EncodeToPNG();
			// Writes the file synchronously on the main thread, then gives the caller the saved
			// path and the same texture.
			System.IO.File.WriteAllBytes(strFullPath, bytes);
			screenShotHandler.Do(strFullPath, a);
		})));

		return true;
	}

	/// <summary>
	/// Same as CaptureFullScreen, but only for the given rect in screen pixels.
	/// </summary>
	public bool CaptureScreen(Rect rect, GOAction<string, Texture2D> screenShotHandler)
	{
		if(!CheckAOSPermission())
		{
			return false;
		}

		string strFullPath = GetFullPath (string.Empty);

		StartCoroutine (CaptureScreen (rect, GOAction<Texture2D>.New (gameObject).OnLive((Texture2D a) => {
			byte[] bytes = a.EncodeToPNG();
			System.IO.File.WriteAllBytes(strFullPath, bytes);
			screenShotHandler.Do(strFullPath, a);
		})));

		return true;
	}

	/// <summary>
	/// Builds a texture sized to rect, with fractional sizes truncated (100.7 by 50.2 gives 100 by
	/// 50) and no alpha channel, then hands it to captureHandler.
	/// </summary>
	IEnumerator CaptureScreen(Rect rect, GOAction<Texture2D> captureHandler)
	{
		// Waiting for the end of the frame lets rendering finish, so ReadPixels copies the
		// completed frame.
		yield return new WaitForEndOfFrame ();

		// Texture크기를 캡쳐할 면적으로 조정한다
		Texture2D texture = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
		// 지정면적만큼 픽셀을 읽는다
		texture.ReadPixels (new Rect (rect.xMin, rect.yMin, (int) rect.width, (int) rect.height), 0, 0);
		// 텍스쳐를 적용한다
		texture.Apply ();
		// Waits one more frame after Apply before the handler runs.
		yield return 0;

		captureHandler.Do(texture);
	}

	/// <summary>
	/// Only iOS copies the file into the camera roll; on other platforms nothing happens.
	/// </summary>
	public void CopyToAlbum(string path)
	{
		if(Application.platform == RuntimePlatform.IPhonePlayer)
			snapShot.TransferToCameraRoll (path);
	}

	public void RefreshGallery(string path)
	{
		if(Application.platform == RuntimePlatform.Android)
		{
		}
	}
}
