/*
 * Spawns a controller model under this object and turns on its LineRenderer. Load returns early
 * once a model exists, so UnLoad must run before another type can load. Only ViveIndex and Vive
 * create a model; the other listed types only enable the line.
 */
using UnityEngine;

public class ControllerLoader : MonoBehaviour {
    [SerializeField]
    GameObject quest2;
    [SerializeField]
    GameObject quest;
    [SerializeField]
    GameObject rift;
    [SerializeField]
    GameObject vive;
    [SerializeField]
    GameObject viveIndex;
    GameObject controllerObject;
    public void Load(ControllerType controllerType) {
        if(controllerObject != null) {
            return;
        }
        switch (controllerType) {
            case ControllerType.ViveIndex:
                controllerObject = GameObject.Instantiate(viveIndex, transform);
                break;
            case ControllerType.Vive:
                controllerObject = GameObject.Instantiate(vive, transform);
                break;
            case ControllerType.Rift:
                break;
            case ControllerType.QuestRiftS:
                break;
            case ControllerType.Quest2:
                break;
            
        } 
        // Runs even when no model was created, so Rift or Quest types still get a visible line.
        GetComponent<LineRenderer>().enabled = true;
    }

    public void UnLoad() {
        if(controllerObject != null) {
            GameObject.Destroy(controllerObject);
        }
        GetComponent<LineRenderer>().enabled = false;
        // Cleared so the next Load is not blocked by the early return.
        controllerObject = null;
    }
    
}
