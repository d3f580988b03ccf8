/*
 * An empty MonoBehaviour named MicrophoneTest; it declares no members.
 */
using UnityEngine;

public class MicrophoneTest : MonoBehaviour
{
   
}
