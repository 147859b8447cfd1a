/*
 * Keeps the scene's image, capture, upload and ad components as inspector references. It adds a
 * child carrying the Bugly adapter when none exists, and turns a base URL and a numeric key into
 * profile image URLs for the matching downloader.
 */
using UnityEngine;

public class InGameTools : MonoBehaviour
{	
	public string profileDownloadUrl;
	public ScreenCapture screenCapture;
	public PhotoSelector photoSelector;	
	public ImageStorage profileStorage;
	public ImageStorage profileHQStorage;
	public ImageDownloader profileDownloader;
	public ImageDownloader profileHQDownloader;
	public ImageUploader profileUploader;
	public ImageUploader profileHQUploader;
	public ImageDownloader imageDownloader;
	public RewardAds ads;

	void Awake()
	{	
		if (transform.Find ("Bugly") == null)
		{
			GameObject obj = NGUITools.AddChild(gameObject);
			obj.name = "Bugly";
			obj.AddComponent<BuglyAdapter>();
		}
	}
	
	public void DownloadProfileThumbnail(long key, GOAction<Texture2D> action)
	{
		// For example, base URL u and key 42 give u/42.jpg; the HQ method below gives u/42h.jpg
		// and uses its own downloader.
		string url = string.Format ("{0}/{1}.jpg", profileDownloadUrl, key);
		profileDownloader.Download (key, url, action);
	}

	public void DownloadProfileHQ(long key, GOAction<Texture2D> action)
	{
		string url = string.Format ("{0}/{1}h.jpg", profileDownloadUrl, key);
		profileHQDownloader.Download (key, url, action);
	}
}
