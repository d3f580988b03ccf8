/*
 * Project asset holding two build id integers, created from the editor's asset menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Settings", menuName = "ralveLix/Settings")]
public class RalveLixSettings : ScriptableObject
{
    public int buildId = 8257;
    public int buildIdDev = 8257;
}
