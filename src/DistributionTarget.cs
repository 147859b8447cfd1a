/// <summary>
/// Values group by tens: 0–2 dev and QA, 10–11 production, 20 for Dev_JP.
/// </summary>
public enum DistributionTarget
{
    Dev_TH              = 0,
    QA_TH               = 1,
    QA_JP               = 2,

    Production_TH       = 10,
    Production_JP       = 11,

    Dev_JP              = 20
}
