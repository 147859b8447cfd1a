namespace QuavaRix
{
    /// <summary>
    /// The kinds of protocol message. NetworkManager maps every concrete ack, notification and route by
    /// MessageHash of its type; requests are only sent.
    /// </summary>
    public abstract class ReqBase
    {
    }

    public abstract class AckBase
    {
    }

    public abstract class NotiBase
    {
    }

    public abstract class RouteBase
    {
    }
}
