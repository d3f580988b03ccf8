// The chat panel host: shows the loading indicator while a channel is being prepared.
using UnityEngine;

public class ChatManager : MonoBehaviour
{
    public static ChatManager Instance;
    [SerializeField] GameObject loading;

    void Awake()
    {
        Instance = this;
    }

    public void EnableLoading()
    {
        loading.SetActive(true);
    }
}
