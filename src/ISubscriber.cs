// A receiver of events of type T.
public interface ISubscriber<T> where T : IEvent
{
    void OnEvent(T e);
}
