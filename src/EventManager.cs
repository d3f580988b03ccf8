/*
 * A lazily created shared registry that maps each event type to a list of handlers. AddListener
 * creates a type's list on first use, RemoveListener ignores types never registered, and Dispatch
 * runs a type's handlers in the order they were added, passing the event as IEvent so each handler
 * casts it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// It is responsible for handling the events throughout the application .
/// This class can be used to publish and of events.
/// You can create new events and add new methods with the existing event handling.
///
/// </summary>
/// 
public class EventManager
{
    private static EventManager _instance;
    /// <summary>
    /// Keyed by the generic argument rather than the runtime type, so Dispatch&lt;IEvent&gt;(new
    /// Event1()) finds no Event1 listeners.
    /// </summary>
    private readonly Dictionary<Type, List<Action<IEvent>>> _listeners;

    public static EventManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new EventManager();
            }

            return _instance;
        }
    }

    public EventManager()
    {
        _listeners = new Dictionary<Type, List<Action<IEvent>>>();
    }
    public void AddListener<T>(Action<IEvent> action) where T : IEvent
    {
        if (!HasListener<T>())
        {
            AddNewListenerType<T>();
        }
        // Adding the same delegate twice makes it run twice per dispatch, and each RemoveListener
        // call takes out one copy.
        GetListeners<T>().Add(action);
    }

    public void RemoveListener<T>(Action<IEvent> action) where T : IEvent
    {
        if (!HasListener<T>())
        {
            return;
        }
        GetListeners<T>().Remove(action);
    }

    public void Dispatch<T>(T eventData) where T : IEvent
    {
        var receivers = GetListeners<T>();
        if (receivers == null) return;
        // Iterates the live list, so a handler must not add or remove listeners of this type
        // during dispatch or the enumeration throws.
        foreach (var action in receivers)
        {
            action.Invoke(eventData);
        }
    }

    private void AddNewListenerType<T>() where T : IEvent
    {
        _listeners.Add(typeof(T), new List<Action<IEvent>>());
    }

    private List<Action<IEvent>> GetListeners<T>()
    {
        if (_listeners.TryGetValue(typeof(T), out List<Action<IEvent>> actions))
        {
            return actions;
        }
        return null;
    }

    private bool HasListener<T>()
    {
        return _listeners.ContainsKey(typeof(T));
    }
}

public class CockpitTitleChangeEvent : IEvent
{
    public string title;
}

public class CommandsStatus : IEvent
{
    public bool isEnabled;
}
public class SessionTimeOutEvent
    :IEvent
{

}
