/*
 * Forwards chat messages and reactions to the left seat's LiveComments, and also to the right
 * seat's when DroneSettings.twoseat is set. Other code reaches it through the static instance set
 * in Awake.
 */
using System.Collections;
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using UnityEngine;
using UnityEngine.UI;

public class LiveCommentsManager : MonoBehaviour
{
    public static LiveCommentsManager instance;
    public LiveComments leftSeat;
    public LiveComments rightSeat;
    private void Awake()
    {
        instance = this;
    }

    IEnumerator Test()
    {
        while (true)
        {
            PrintLiveMessage("TestName", "message time dsa das dsa dsa sda last " + Time.time);
            yield return new WaitForSeconds(3);
        }
    }
    void OnEnable()
    {

    }

    void Update()
    {

    }

    public void PrintLiveMessage(string UserName, string message)
    {
        leftSeat.PrintLiveMessage(UserName, message);
        // twoseat is checked on each call, so a change takes effect with the next message.
        if (DroneSettings.twoseat)
            rightSeat.PrintLiveMessage(UserName, message);
    }

    public void PrintReaction(ISFSObject sfso)
    {
       
        leftSeat.PrintReaction(sfso);
        if (DroneSettings.twoseat)
            rightSeat.PrintReaction(sfso);
    }
}
