/*
 * Keeps the most recently awakened AvatarBase in a static Instance.
 */
using UnityEngine;
using UnityEngine.XR;
using Sfs2X.Entities.Data;
using Mapbox.Json;
public class AvatarBase : MonoBehaviour {

    public static AvatarBase Instance;
    void Awake() {
        Instance = this;
    }
}
