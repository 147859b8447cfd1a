/// <summary>
/// 로컬푸쉬 옵션
/// </summary>
public class IOSPushOption
{
    protected string mContent;
    /// <summary>
    /// This and every date field below read -1 until assigned.
    /// </summary>
    protected int mAfterTimeSecond = -1;
    protected int mYear = -1;
    protected int mMonth = -1;
    protected int mDay = -1;
    protected int mHours = -1;
    protected int mMinute = -1;

    /// <summary>
    /// Sets the five date parts together and leaves AfterTimeSecond untouched, so both kinds of
    /// timing can be set on one object.
    /// </summary>
    public void setPushTime(int year,int month,int day,int hours,int minute)
    {
        mYear = year;
        mMonth = month;
        mDay = day;
        mHours = hours;
        mMinute = minute;
    }

    public int AfterTimeSecond
    {
        get { return mAfterTimeSecond; }
        set { mAfterTimeSecond = value; }
    }

    public int Year
    {
        get { return mYear; }
        set { mYear = value; }
    }
    public int Month
    {
        get { return mMonth; }
        set { mMonth = value; }
    }
    public int Day
    {
        get { return mDay; }
        set { mDay = value; }
    }
    public int Hours
    {
        get { return mHours; }
        set { mHours = value; }
    }
    public int Minute
    {
        get { return mMinute; }
        set { mMinute = value; }
    }

    public string Content
    {
        get { return mContent; }
        set { mContent = value; }
    }

}
