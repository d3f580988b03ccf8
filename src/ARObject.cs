// An AR target with health; reports each health change and its destruction.
using System;
using UnityEngine;

public class ARObject : MonoBehaviour
{
    public static event Action<int> OnDestroyed = id => { };
    public static event Action<ARObject> OnHealthUpdate = item => { };

    public int objectID;
    public int health = 100;

    public void Damage(int amount)
    {
        if (health <= 0)
        {
            return;
        }
        health = Math.Max(0, health - amount);
        OnHealthUpdate(this);
        if (health == 0)
        {
            OnDestroyed(objectID);
        }
    }
}
