/// <summary>
/// A single-method contract: implementers receive an EventBase and return a bool.
/// </summary>
public interface EventListener
{
    bool OnMessage(EventBase msg);
}
