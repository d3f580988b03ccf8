/*
 * Keeps a list of name entries for users in the current SmartFox room, keyed by user id. Start
 * adds the users already present, then subscribes to enter and exit events, which add or remove
 * one entry each.
 */
using Sfs2X.Entities;
using Sfs2X.Entities.Variables;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class UserList : MonoBehaviour
{

    [SerializeField]
    GameObject userListItemPrefab;

    [SerializeField]
    Transform parentTransform;


    Dictionary<int, UserListItem> list = new Dictionary<int, UserListItem>();
    void Start()
    {
        foreach (User user in SmartfoxManager.instance.myRoom.UserList)
        {
            AddUser(user.Id, user.GetVariable("us"));
        }


        SmartfoxManager.OnUserEnter += OnUserEnter;
        SmartfoxManager.OnUserExit += OnUserExit;
    }


    private void OnDestroy()
    {

        SmartfoxManager.OnUserEnter -= OnUserEnter;
        SmartfoxManager.OnUserExit -= OnUserExit;
    }

    void AddUser(int userId, UserVariable us)
    {
        // Users without the us variable get no entry, and OnUserExit then finds nothing to remove
        // for them.
        if (us != null)
        {

            string name = us.GetSFSObjectValue().GetUtfString("name");

            // The name "admin" is shown as "Onsite"; every other name is shown unchanged.
            if (name == "admin") name = "Onsite";

            var go = GameObject.Instantiate(userListItemPrefab, parentTransform);

            var item = go.GetComponent<UserListItem>();

            item.userName.text = name;

            list.Add(userId, item);

        }
    }
    void OnUserEnter(User user)
    {
        AddUser(user.Id, user.GetVariable("us"));

    }

    void OnUserExit(User user)
    {
        if (list.ContainsKey(user.Id))
        {

            Destroy(list[user.Id].gameObject);
            list.Remove(user.Id);
        }

    }

}
