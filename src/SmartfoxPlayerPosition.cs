/*
 * Places a voice playback object to the left or right. It finds the room user whose SmartFox id
 * matches the Dissonance player name and reads that user's "us" variable. Non-observers go to x =
 * -1 when "isLeft" is true and to x = 1 otherwise, while observers and users without the variable
 * keep their position.
 */
using UnityEngine;
using Sfs2X.Entities.Data;


public class SmartfoxPlayerPosition : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        Debug.Log("PlayerName " + GetComponent<Dissonance.Audio.Playback.VoicePlayback>().PlayerName);
        foreach (var user in SmartfoxManager.instance.myRoom.UserList)
        {
            // PlayerName is a string, so the numeric user id is compared in its string form.
            if (user.Id.ToString() == GetComponent<Dissonance.Audio.Playback.VoicePlayback>().PlayerName)
            {
                Sfs2X.Entities.Variables.UserVariable user_variable = user.GetVariable("us");

                if (user_variable != null)
                {
                    ISFSObject user_sfso = user_variable.GetSFSObjectValue();

                    bool isObserver = user_sfso.GetBool("ob");

                    Vector3 startPos = Vector3.zero;
                    if (isObserver == false)
                    {

                        int avatarId = user_sfso.GetInt("avatarId");

                        if (user_sfso.GetBool("isLeft") == true)
                        {
                            transform.position = new Vector3(-1f,0,0);
                        }
                        else
                        {
                            transform.position = new Vector3(1f, 0, 0);
                        }
                    }
                }
            }
            Debug.Log(" userid " + user.Id.ToString());
        }
    }



    // Update is called once per frame
    void Update()
    {
        
    }
}
