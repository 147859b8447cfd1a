/*
 * Opens the native camera or photo album through TNativeCalls with this object and a generated
 * file path, and keeps the caller's handler. OnSuccess reads the image at the given path into a
 * texture and passes it to that handler. GetFullPath picks a per-platform folder when no path is
 * given.
 */
using UnityEngine;

public class PhotoSelector : MonoBehaviour
{
	private string FILENAME_PREFIX = "IMG_";
	[SerializeField] private Core.Action<Texture2D> pictureHandler = null;

	void Start ()
	{
	}

	void OnEnable ()
	{
	}

	void OnDisable ()
	{
	}

	private void OnError (string error)
	{
		Debug.Log ("Error : " + error);
	}

	private void OnSuccess (string filePath)
	{
		Debug.Log ("Success : " + filePath);
		// If the file is missing, nothing is called, so the handler never learns of the failure.
		if(System.IO.File.Exists(filePath))
		{
			byte[] byteArr = System.IO.File.ReadAllBytes(filePath);
	    	// The 2x2 size is a placeholder; LoadImage resizes the texture to the decoded image.
	    	Texture2D texture = new Texture2D(2, 2);
		    texture.LoadImage(byteArr);
			pictureHandler.Invoke(texture);
		}
	}

	private string GetFileName()
	{
		// Together with the prefix this yields a name such as IMG__132000000000000000.png, where
		// the number is the current time as a Windows file time.
		return FILENAME_PREFIX + "_" + System.DateTime.Now.ToFileTime() + ".png";
	}

	public string GetFullPath(string path)
	{
		string strFullPath = path;
		// A caller-supplied path is returned unchanged; only a null or empty path gets a generated
		// name.
		if(string.IsNullOrEmpty(strFullPath))
		{
			string strFileName = GetFileName();
			switch(Application.platform)
			{
			case RuntimePlatform.Android:
				string folder = Application.persistentDataPath;
				if(string.IsNullOrEmpty(folder))
				{
					folder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyPictures);
				}
				// External storage is tried only when both persistentDataPath and MyPictures are
				// empty, and mkdirs creates the TownsTale folder there.
				if(string.IsNullOrEmpty(folder))
				{
					// Android일 경우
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
						ManagerBase<EventLogManager>.Instance.OnDotNetException (e, "PhotoSelector.GetFullPath");
					}
				}
				// If every lookup failed, folder is empty and the result is just the bare file
				// name.
				strFullPath = System.IO.Path.Combine(folder, strFileName);
				break;

			case RuntimePlatform.IPhonePlayer:
				strFullPath = System.IO.Path.Combine(Application.persistentDataPath, strFileName);
				break;

			default:
				strFullPath = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop), strFileName);
				break;
			}
		}

		return strFullPath;
	}

	public void StartCamera(Core.Action<Texture2D> pictureHandler)
	{
		// The handler is kept in the field so OnSuccess can use it once the image exists; a later
		// StartCamera or StartAlbum call replaces it.
		this.pictureHandler = pictureHandler;
		string strFullPath = GetFullPath (string.Empty);
		TNativeCalls.TakePhoto(gameObject, strFullPath);
	}

	public void StartAlbum(Core.Action<Texture2D> pictureHandler)
	{
		this.pictureHandler = pictureHandler;
		string strFullPath = GetFullPath (string.Empty);
		TNativeCalls.SelectPhoto(gameObject, strFullPath);
	}
}
