/*
 * Exercises EventManager: Start registers OnEvent1 for Event1, then dispatches Event1, which logs
 * "event 1", and Event2, which has no registered listener, so Dispatch returns without calling
 * anything.
 */
using UnityEngine;

public class EventsTester : MonoBehaviour, ISubscriber<Event2> {
    void Start() {
        EventManager.Instance.AddListener<Event1>(OnEvent1);
        EventManager.Instance.Dispatch(new Event1());
        EventManager.Instance.Dispatch(new Event2 { message = "Hi" });
    }

    // Update is called once per frame
    void Update() {
    }

    public void OnEvent(Event2 e) {

    }
    public void OnEvent1(IEvent event1) {
        Debug.Log("event 1");
    }
    public void OnEvent2(IEvent event2) {
        Debug.Log("event 2" + ((Event2)event2).message);
    }
}

public class Event1 : IEvent {
}

public class Event2 : IEvent {
    public string message;
}
