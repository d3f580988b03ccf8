/*
 * Drives a Sendbird group chat panel: a scroll-view message list, a text input and a send button.
 * InitializeState wires the input and button and hands this control to the scroll view, and must
 * run before a channel is opened. OpenState and CloseState pass the current channel's lifecycle to
 * the shared GroupMessageManger and the scroll view. Sending goes through that manager, and the
 * send button is enabled only while the input holds text.
 */
using UnityEngine;
using UnityEngine.UI;
using Sendbird.Chat;
using TMPro;
using System;
using System.Collections;
using System.Collections.Generic;

public class GroupChannelControl : MonoBehaviour
{
    [SerializeField] private GroupMessageListScrollView _messageListScrollView;
    [SerializeField] private TMP_InputField _messageInputField;
    [SerializeField] private Button _sendMessageButton;

    private SbGroupChannel _groupChannel;

    public GroupMessageManger MessageManager { get; } = new GroupMessageManger();

    public void InitializeState()
    {
        // These checks only log; the wiring below still dereferences each field.
        if (_messageListScrollView == null)
        {
            Debug.LogError("You need to set GroupChannelListScrollView in GroupChannelState");
        }

        if (_messageInputField == null)
        {
            Debug.LogError("You need to set MessageInputField in GroupChannelState");
        }
        if (_sendMessageButton == null)
        {
            Debug.LogError("You need to set SendMessageButton in GroupChannelState");
        }

        ChatManager.Instance.EnableLoading();

        _sendMessageButton.onClick.AddListener(OnClickSendMessageButton);
        _messageInputField.onValueChanged.AddListener(OnChangedMessageInputField);
        _messageListScrollView.Initialize(this);
    }

    public void OpenState(SbGroupChannel groupChannel)
    {
        _groupChannel = groupChannel;

        // A null channel is still stored and logged, and the input field is cleared in either
        // case.
        if (groupChannel == null)
        {
            Debug.LogError($"GroupChannelState::OpenState() GroupChannel is null.");
        }
        else
        {
            MessageManager.OnOpenState(groupChannel);
            _messageListScrollView.OnOpenState();

            ResetChannelNameAndCount(groupChannel);

            // Marks the channel read with no completion callback.
            groupChannel.MarkAsRead(null);
        }
        _messageInputField.text = string.Empty;
    }

    /// <summary>
    /// Waits one second, then polls every second until MessageManager.InitDone, then requests up to
    /// 20 earlier messages in ascending order; the result is only logged.
    /// </summary>
    IEnumerator CheckPrevMessages()
    {
        // wait for 1 second
        yield return new WaitForSeconds(1f);

        // wait for the message manager to be ready
        while (MessageManager.InitDone == false)
        {
            yield return new WaitForSeconds(1f);
        }

        try
        {
            // get the Previous messages
            SbPreviousMessageListQueryParams messageListParams = new SbPreviousMessageListQueryParams() { Reverse = false, Limit = 20 };
            _groupChannel.CreatePreviousMessageListQuery(messageListParams).LoadNextPage(
                (inMessages, inError) =>
                {
                    Debug.Log("query completed " + inMessages.Count);
                }
                );
        }
        catch (Exception)
        {
            Debug.Log("query exception");
        }
        Debug.Log("query done");
    }

    public void CloseState()
    {
        _messageListScrollView.OnCloseState();
        MessageManager.OnCloseState();
    }

    private void ResetChannelNameAndCount(SbGroupChannel inGroupChannel)
    {
    }

    private void OnClickBackButton()
    {
    }

    public void OnClickSendMessageButton()
    {
        // The field is cleared before sending and again in the send callback; empty text sends
        // nothing.
        string message = _messageInputField.text;
        _messageInputField.text = string.Empty;

        if (!string.IsNullOrEmpty(message))
        {
            MessageManager.SendMessage(message,
                () =>
                {
                    _messageInputField.text = string.Empty;
                });
        }
    }

    private void OnChangedMessageInputField(string inText)
    {
        // Keeps the send button disabled while the field is empty.
        _sendMessageButton.interactable = !string.IsNullOrEmpty(inText);
    }
}
