/// <summary>
/// A marker interface for event types, used to constrain ISubscriber's type parameter.
/// </summary>
public interface IEvent
{
}
