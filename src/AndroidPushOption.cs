/// <summary>
/// Extends the base local-push option, so it keeps that class's message text and scheduling fields,
/// and adds Android-only display and alert settings. Every setting is a plain get/set value with no
/// checks.
/// </summary>
public class AndroidPushOption : IOSPushOption
{
    private string mTicker;
    private string mTitle;
    private string mImageResName;
    private string mGameLogoResName;
    private int mNotiType;
    /// <summary>
    /// Category and group id read -1 until they are assigned. The other numbers and flags start at
    /// 0 or false, and the strings start at null.
    /// </summary>
    private int mCategory = -1;
    private int mGroupId = -1;

    private bool mVibrateEnabled;
    private bool mRingingEnabled;
    private bool mIsPopup;

    public string Ticker
    {
        get { return mTicker; }
        set { mTicker = value; }
    }

    public string Title
    {
        get { return mTitle; }
        set { mTitle = value; }
    }

    public string ImageResName
    {
        get { return mImageResName; }
        set { mImageResName = value; }
    }

    public string GameLogoResName
    {
        get { return mGameLogoResName; }
        set { mGameLogoResName = value; }
    }

    public int NotiType
    {
        get { return mNotiType; }
        set { mNotiType = value; }
    }

    public int Category
    {
        get { return mCategory; }
        set { mCategory = value; }
    }

    public int GroupId
    {
        get { return mGroupId; }
        set { mGroupId = value; }
    }

    public bool VibrateEnabled
    {
        get { return mVibrateEnabled; }
        set { mVibrateEnabled = value; }
    }

    public bool RingingEnabled
    {
        get { return mRingingEnabled; }
        set { mRingingEnabled = value; }
    }

    public bool IsPopup
    {
        get { return mIsPopup; }
        set { mIsPopup = value; }
    }
}
