/*
 * Mirrors the networked CockpitObjects list into the scene. Each update walks the "objects" array,
 * and an id seen for the first time starts CreateObjectAddress. That coroutine waits for the
 * parent, loads the named Addressables asset or falls back to the built-in prefabs in
 * CreateObject, and records the instance in cockpitObjects. Known ids go straight to UpdateObject,
 * which applies active state, local pose, uniform scale and colour. Update keeps followCamTrans on
 * the main camera, so objects parented to "HeadCamera" move with the view.
 */
using System.Collections;
using System.Collections.Generic;
using Network;
using Sfs2X.Entities.Data;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

public class CockpitObjectsController : MonoBehaviour
{
   public Color choleraColor = Color.blue;
   public Color choleraHandsColor = Color.cyan;
   public Color leftHandColor = Color.yellow;
   public Color rightHandColor = Color.magenta;
   public Color leftWristColor = Color.green;
   public Color rightWristColor = Color.red;

   /// <summary>
   /// Instantiated objects by network id; each id is added once, and later updates for it reuse
   /// that instance.
   /// </summary>
   private Dictionary<string,GameObject> cockpitObjects = new Dictionary<string, GameObject>();
   // Ids whose object is still being created, with their latest update: a later update neither
   // creates them again nor parents a child before them, and is applied once they exist.
   private Dictionary<string,ISFSObject> loadingObjects = new Dictionary<string, ISFSObject>();
   /// <summary>
   /// Copied from the main camera's pose every frame in Update; it is the parent for entries whose
   /// parentId is "HeadCamera".
   /// </summary>
   [SerializeField] Transform followCamTrans;
   public GameObject robotPrefab;
   public GameObject robotHandsPrefab;
   public GameObject robotLeftHand;
   public GameObject robotRightHand;
   public GameObject robotLeftWrist;
   public GameObject robotRightWrist;

   private CockpitObjects networkVar;
   private Transform cameraTrans;
    void Start()
    {
      // Registers for updates first, then applies any state already present, so objects that
      // existed before this component started are built too.
      networkVar = NetworkVariables.Instance.GetVariableInstance<CockpitObjects>();
      networkVar.OnUpdate += OnNetworkVarUpdate;
      if(networkVar.sfso != null )
      {
          OnNetworkVarUpdate();
      }
      cameraTrans = Camera.main.transform;
    }
    IEnumerator CreateObject()
    {
        // Loads the "cholera" asset and instantiates it under this transform without recording it
        // in cockpitObjects, so network updates never reach that instance.
        AsyncOperationHandle<GameObject> handle = Addressables.LoadAssetAsync<GameObject>("cholera");
          yield return handle;

         if (handle.Status == AsyncOperationStatus.Succeeded)
         {
            Debug.Log("loading address done");
            GameObject go = Instantiate(handle.Result,transform);
             
         }else{
            Debug.Log("loading address failed");
         }
    }

    private void OnNetworkVarUpdate()
    {
        ISFSArray objects = networkVar.sfso.GetSFSArray("objects");
        for(int i = 0;i < objects.Count;i++)
        {
            ISFSObject obj = objects.GetSFSObject(i);
            string id = obj.GetUtfString("id");
            // An id enters the dictionary only once its object has been instantiated, after any
            // asynchronous load; until then its latest update is kept in loadingObjects.
            if(cockpitObjects.ContainsKey(id))
            {
                UpdateObject(cockpitObjects[id],obj);
            }
            else if(loadingObjects.ContainsKey(id))
            {
                loadingObjects[id] = obj;
            }
            else{
                loadingObjects[id] = obj;
                StartCoroutine(CreateObjectAddress(id,obj));
            }
        }
    }
    IEnumerator CreateObjectAddress(string id,ISFSObject sfso)
    {
        string objectStr = sfso.GetUtfString("object");
        // A parentId equal to the entry's own id is excluded from the wait below, since its own id
        // sits in loadingObjects and the loop would never end.
        string parentId = sfso.GetUtfString("parentId");
        // A parent still being created is waited for.
        while(parentId != null && parentId != id && loadingObjects.ContainsKey(parentId))
            yield return null;

        // An empty parentId, or one that is still unknown (for example because its load failed),
        // leaves the object under this transform; "HeadCamera" maps to followCamTrans.
        Transform parentTrans = transform;
         if(!string.IsNullOrEmpty(parentId))
        {
            if(parentId == "HeadCamera")
            {
                parentTrans = followCamTrans;
            }else if(cockpitObjects.ContainsKey(parentId))
            {
                parentTrans = cockpitObjects[parentId].transform;
            }
            
        }  
        Debug.Log("loading address "+objectStr);     
        // "leftHand" skips Addressables and is built from robotLeftHand through CreateObject;
        // unlike this coroutine, CreateObject drops the object when its parent id is unknown.
        if(objectStr == "leftHand")
        {
            CreateObject(id,sfso);
            yield return new WaitForEndOfFrame();
        }else{
            // Any other name is an Addressables key; on failure the same entry falls back to the
            // prefab switch in CreateObject.
            AsyncOperationHandle<GameObject> handle = Addressables.LoadAssetAsync<GameObject>(objectStr);
            yield return handle;
            if (handle.Status == AsyncOperationStatus.Succeeded)
            {
                Debug.Log("loading address done" + objectStr);
                GameObject go = Instantiate(handle.Result, parentTrans);
                cockpitObjects.Add(id, go);
                UpdateObject(go, sfso);
            }
            else
            {
                Debug.Log("loading address failed" + objectStr);
                CreateObject(id, sfso);
            }
        }
        // If updates arrived while loading, loadingObjects holds the newest one and it is applied
        // now, so a position change sent mid-load is not lost.
        if(cockpitObjects.ContainsKey(id) && loadingObjects[id] != sfso)
        {
            UpdateObject(cockpitObjects[id],loadingObjects[id]);
        }
        // Removed even when nothing was created, so the next update for that id starts a fresh
        // attempt.
        loadingObjects.Remove(id);
    }
    private void CreateObject(string id,ISFSObject sfso)
    {
        string objectStr = sfso.GetUtfString("object");
        string parentId = sfso.GetUtfString("parentId");
        Transform parentTrans = transform;
        // Here a parent id that is neither "HeadCamera" nor already created aborts creation
        // instead of falling back to this transform.
        if(!string.IsNullOrEmpty(parentId))
        {
            if(parentId == "HeadCamera")
            {
                parentTrans = followCamTrans;
            }else if(cockpitObjects.ContainsKey(parentId))
            {
                parentTrans = cockpitObjects[parentId].transform;
            }else{
                return;
            }
            
        }

        GameObject prefab = null;
        // Maps the "object" name to one of the six inspector prefabs; any other name, or an
        // unassigned prefab field, yields null.
        switch(objectStr)
        {
            case "cholera":
                prefab = robotPrefab;
                break;
            case "choleraHands":
                prefab = robotHandsPrefab;
                break;
            case "leftHand":
                prefab = robotLeftHand;
                break;
            case "rightHand":
                prefab = robotRightHand;
                break;
            case "leftWrist":
                prefab = robotLeftWrist;
                break;
            case "rightWrist":
                prefab = robotRightWrist;
                break;
        }
        if(prefab == null){
            Debug.Log("object not defined");
            return;
        }

        GameObject go = Instantiate(prefab,parentTrans);
        cockpitObjects.Add(id,go);
        UpdateObject(go,sfso);
    }

    private void UpdateObject(GameObject go, ISFSObject sfso)
    {
        // Scale is one number applied to all three axes, e.g. 0.5 gives localScale (0.5, 0.5,
        // 0.5).
        float scale = Util.GetFloatValue(sfso,"scale");
        bool enabled = sfso.GetBool("enabled");
        go.SetActive(enabled);
        ISFSArray pos =  sfso.GetSFSArray("position");
        // Position and rotation are three-element arrays, read at indexes 0 to 2 as x, y and z in
        // the parent's local space.
        go.transform.localPosition = new Vector3(Util.GetValueAtIndex(pos,0),Util.GetValueAtIndex(pos,1),Util.GetValueAtIndex(pos,2));

        ISFSArray eular =  sfso.GetSFSArray("rotation");
        go.transform.localEulerAngles = new Vector3(Util.GetValueAtIndex(eular,0),Util.GetValueAtIndex(eular,1),Util.GetValueAtIndex(eular,2));
        go.transform.localScale = Vector3.one * scale;
        Color col;
        ColorUtility.TryParseHtmlString(sfso.GetUtfString("color"),out col);
        // SendMessage reaches every component on go that has a SetColor method, whatever prefab it
        // came from.
        go.SendMessage("SetColor",col);
    }
    void Update()
    {
      followCamTrans.rotation = cameraTrans.rotation;
      followCamTrans.position = cameraTrans.position;
    }

    public void SendVar()
    {
        // Builds three sample entries in the format OnNetworkVarUpdate reads and writes the JSON
        // to the log; nothing is sent.
        ISFSObject obj = new SFSObject();
        ISFSArray objects = new SFSArray();
        obj.PutSFSArray("objects",objects);
        objects.AddSFSObject(creteObject("object1","LeftArm",new Vector3(-0.45f,0.4f,0f),new Vector3(150,0,0),leftHandColor));
        objects.AddSFSObject(creteObject("object2","RightArm",new Vector3(0.45f,0.4f,0f),new Vector3(150,0,0),rightWristColor));
        objects.AddSFSObject(creteObject("object3","Ultrasonic",new Vector3(0f,-1.6f,0.7f),new Vector3(0,0,0),rightWristColor));
        Debug.Log("ar objects  "+ obj.ToJson());
    }
    private ISFSObject creteObject(string id, string name, Vector3 pos, Vector3 eular, Color col)
    {
        ISFSObject obj = new SFSObject();
        obj.PutUtfString("id",id);
        obj.PutUtfString("object",name);
        obj.PutUtfString("parentId","");

        // Colours are stored as "#RRGGBBAA", the form UpdateObject parses back with
        // TryParseHtmlString.
        string hex = "#"+ColorUtility.ToHtmlStringRGBA(col);
        Debug.Log("color hex "+ hex);
        obj.PutUtfString("color",hex);

        ISFSArray position = new SFSArray();
        position.AddDouble(pos.x);
        position.AddDouble(pos.y);
        position.AddDouble(pos.z);
        obj.PutSFSArray("position",position);

        ISFSArray rotation = new SFSArray();
        rotation.AddDouble(eular.x);
        rotation.AddDouble(eular.y);
        rotation.AddDouble(eular.z);
        obj.PutSFSArray("rotation",rotation);
        obj.PutDouble("scale",1);
        obj.PutBool("enabled",true);
        return obj;
    }
}
