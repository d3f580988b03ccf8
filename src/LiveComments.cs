/*
 * Shows live chat and reaction emojis for one seat. Each message is added at the top of a single
 * rich-text Text. PrintReaction turns six emoji objects on or off and passes the same flags to
 * ScreenAnimation.
 */
using System.Collections;
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using UnityEngine;
using UnityEngine.UI;

public class LiveComments : MonoBehaviour
{
    public ScrollRect chatScrollView;
    public Text chatText;
    public GameObject angryObject;
    public GameObject hahaObject;
    public GameObject likeObject;
    public GameObject loveObject;
    public GameObject sadObject;
    public GameObject wowObject;

    public ScreenAnimation reactionAnimation;

    IEnumerator Test()
    {
        while (true)
        {
            PrintLiveMessage("TestName", "message time dsa das dsa dsa sda last " + Time.time);
            yield return new WaitForSeconds(3);
        }
    }

    public void PrintLiveMessage(string UserName, string message)
    {
        // Prepending puts the newest message first, with the user name in bold rich text.
        chatText.text = "<b>" + UserName + ":</b> " + message + "\n" + chatText.text;
    }

    public void PrintReaction(ISFSObject sfso)
    {
        // A reaction counts as present when its count is 1 or more.
        bool isAngry = sfso.GetInt("reactions_angry") >= 1;
        bool isHaha = sfso.GetInt("reactions_haha") >= 1;
        bool isLike = sfso.GetInt("reactions_like") >= 1;
        bool isLove = sfso.GetInt("reactions_love") >= 1;
        bool isPride = sfso.GetInt("reactions_pride") >= 1;
        bool isSad = sfso.GetInt("reactions_sad") >= 1;
        bool isThankful= sfso.GetInt("reactions_thankful") >= 1;
        bool isWow = sfso.GetInt("reactions_wow") >= 1;

        angryObject.SetActive(isAngry);
        hahaObject.SetActive(isHaha);
        likeObject.SetActive(isLike);
        loveObject.SetActive(isLove);
        sadObject.SetActive(isSad);
        wowObject.SetActive(isWow);

        // The argument order differs from the objects above: angry, like, love, haha, wow, sad.
        reactionAnimation.SetActiveEmojis(isAngry, isLike, isLove,isHaha, isWow, isSad);
    }
}
