/*
 * Mirrors a server-shared list of video panels and starts their loads one at a time. Each network
 * update walks "streams", matches entries by "key" to existing VideoBox instances or creates new
 * ones (up to six), and applies visibility, placement, rotation and scale. A box that turns from
 * disabled to enabled is queued. Update starts the next queued load only when no box is still
 * loading. Boxes are never destroyed by updates.
 */
using System.Collections.Generic;
using UnityEngine;

//controller script that renders the attached video boxes
public class VideoBox : MonoBehaviour
{

    [SerializeField]
    private GameObject videoRenderObject;

    /// <summary>
    /// The last enabled value applied by the controller, used to detect off-to-on and on-to-off
    /// changes.
    /// </summary>
    public bool isEnabled;
    public string streamId;

    public bool isLoaded;
    /// <summary>
    /// Set by Load and cleared by VideoLoaded; the controller waits for it to clear before starting
    /// another load.
    /// </summary>
    public bool isLoading;

    bool isVideoLoadError;

    public void Init(string id)
    {
        streamId = id;
    }

    public void Load()
    {
        // Resets all flags, so a box enabled again after an earlier load goes through loading once
        // more.
        isLoading = true;
        isLoaded = false;
        isVideoLoadError = false;
        videoRenderObject.SetActive(true);
    }

    public void UnLoad()
    {
    }

    void VideoLoaded()
    {
        isLoaded = true;
        isLoading = false;
        Debug.Log("VideoLoaded " + streamId);
    }
}

//This script handles how video boxes are loaded into the game
public class VideoBoxesController : MonoBehaviour
{
    [SerializeField]
    private VideoBox videoBox;

    Network.VideoStreamBoxes networkVar;

    /// <summary>
    /// The box whose load is in progress, or null when no load is running.
    /// </summary>
    VideoBox currentLoad;

    public float x = 7f;
    public float y;
    public float z;

    /// <summary>
    /// The array sent to the server when T is released.
    /// </summary>
    public double[] position = new double[3];

    Dictionary<string, VideoBox> videoBoxes = new Dictionary<string, VideoBox>();
    Queue<VideoBox> videosToLoad = new Queue<VideoBox>();

    // Start is called before the first frame update
    void Start()
    {
        networkVar = Network.NetworkVariables.Instance.GetVariableInstance<Network.VideoStreamBoxes>();
        networkVar.OnUpdate += OnNetworkVarUpdate;
        if (networkVar.sfso != null)
        {
            OnNetworkVarUpdate();
        }
    }

    private void OnDestroy()
    {
        networkVar.OnUpdate -= OnNetworkVarUpdate;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyUp(KeyCode.T))
        {
            networkVar.SendVar(position);
        }
        // Only one load runs at a time. The current box is released once its isLoading clears, and
        // the next box is dequeued on a later frame, so at most one load starts per frame.
        if (currentLoad != null)
        {
            if (!currentLoad.isLoading)
            {
                currentLoad = null;
            }
        }
        else
        {
            if (videosToLoad.Count > 0)
            {
                currentLoad = videosToLoad.Dequeue();
                currentLoad.Load();
                Debug.Log("VideoLoading" + currentLoad.streamId);
            }
        }
    }

    void OnNetworkVarUpdate()
    {
        var array = networkVar.sfso.GetSFSArray("streams");
        if (array == null) return;
        Debug.Log("videoboxes  " + array.ToJson());
        for (int i = 0; i < array.Count; i++)
        {
            var boxSfso = array.GetSFSObject(i);
            string id = boxSfso.GetUtfString("key");
            if (videoBoxes.ContainsKey(id))
            {
                UpdateVideoBox(videoBoxes[id], boxSfso);
            }
            else if (videoBoxes.Count < 6)
            {
                // The same six-box cap as the text boxes applies here; further new keys are
                // ignored.
                CreateVideoBox(id, boxSfso);
            }
        }
    }

    void CreateVideoBox(string id, Sfs2X.Entities.Data.ISFSObject sfso)
    {
        var box = Instantiate(videoBox, transform);
        // A new box starts with isEnabled false, so an enabled first update queues it for loading.
        box.Init(id);

        videoBoxes.Add(id, box);
        UpdateVideoBox(box, sfso);
    }

    void UpdateVideoBox(VideoBox box, Sfs2X.Entities.Data.ISFSObject sfso)
    {

        bool enabled = sfso.GetBool("enabled");
        box.gameObject.SetActive(enabled);

        var positionSfsObject = sfso.GetSFSArray("position");
        float posy = Util.GetValueAtIndex(positionSfsObject, 0);
        float posr = Util.GetValueAtIndex(positionSfsObject, 1);
        float posp = Util.GetValueAtIndex(positionSfsObject, 2);
        // The middle value gets 1.5 added before conversion, so 0 there passes 1.5.
        box.transform.localPosition = Util.GetSphericalToCartesian(posy, 1.5f + posr, posp);

        if (sfso.GetBool("lookAt"))
        {
            box.transform.LookAt(transform);
        }
        else
        {
            var rotationsfsObject = sfso.GetSFSArray("rotation");
            float rotationy = Util.GetValueAtIndex(rotationsfsObject, 0);
            float rotationr = Util.GetValueAtIndex(rotationsfsObject, 1);
            float rotationp = Util.GetValueAtIndex(rotationsfsObject, 2);
            box.transform.localEulerAngles = new Vector3(rotationy, rotationr, rotationp);
        }

        float scale = Util.GetFloatValue(sfso, "scale");
        // Unlike the text boxes, this scale is absolute: 2 gives (2,2,2) whatever the prefab's
        // scale.
        box.transform.localScale = Vector3.one * scale;

        // Only a false-to-true change queues the box, so repeated enabled updates do not queue it
        // again.
        if (enabled && !box.isEnabled)
        {//load
            videosToLoad.Enqueue(box);
        }

        if (!enabled && box.isEnabled)
        {//unload
            box.UnLoad();
        }

        // Stored last, so the checks above compare against the previous update's value.
        box.isEnabled = enabled;
    }
}
