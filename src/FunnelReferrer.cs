/// <summary>
/// 바이럴 캠페인 관련
/// </summary>
public class FunnelReferrer
{
    private string mCampaignSource;
    private string mCampaignMedium;
    private string mCampaignTerm;
    private string mCampaignContent;
    private string mCampaignName;

    /// <summary>
    /// Only the source is set here; medium, term, content and name stay null until they are
    /// assigned.
    /// </summary>
    public FunnelReferrer(string source)
    {
        mCampaignSource = source;
    }

    /// <summary>
    /// Sets all five campaign fields at once.
    /// </summary>
    public FunnelReferrer(string source, string medium, string term, string content, string name)
    {
        mCampaignSource = source;
        mCampaignMedium = medium;
        mCampaignTerm = term;
        mCampaignContent = content;
        mCampaignName = name;
    }

    /// <summary>
    /// Read-only, so the source can only be given through a constructor, unlike the other campaign
    /// fields.
    /// </summary>
    public string Source
    {
        get { return mCampaignSource; }
    }

    public string Medium
    {
        get { return mCampaignMedium; }
        set { mCampaignMedium = value; }
    }

    public string Term
    {
        get { return mCampaignTerm; }
        set { mCampaignTerm = value; }
    }

    public string Content
    {
        get { return mCampaignContent; }
        set { mCampaignContent = value; }
    }

    public string Name
    {
        get { return mCampaignName; }
        set { mCampaignName = value; }
    }
}
