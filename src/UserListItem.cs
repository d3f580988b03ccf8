/*
 * Holds the Text into which UserList writes one user's display name.
 */
using UnityEngine;
using UnityEngine.UI;

public class UserListItem : MonoBehaviour
{
    public Text userName;
}
