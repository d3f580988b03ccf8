/*
 * Mirrors a server-shared list of floating text boxes. Each network update walks the "texts" array
 * and matches entries by "id" to existing boxes, or instantiates new ones from a prefab. It then
 * applies text, scale, visibility, position and orientation to each box. Boxes are placed relative
 * to this object's transform and are never destroyed by updates, so entries dropped from the array
 * leave their boxes as last set.
 */
using System.Collections.Generic;
using UnityEngine;

public class TextBoxDisplay : MonoBehaviour
{
    [SerializeField]
    private TMPro.TMP_Text text;

    /// <summary>
    /// Captures the prefab's own scale in Load. It stays a zero vector until Load runs, so calling
    /// SetText first would collapse the box.
    /// </summary>
    private Vector3 baseScale;

    public void SetText(string msg, float scale)
    {
        text.text = msg;
        // Scale is relative to the prefab: a base of (2,2,2) with scale 0.5 gives (1,1,1).
        transform.localScale = baseScale * scale;
    }

    public void Load()
    {
        baseScale = transform.localScale;
    }
}

public class TextBoxesControl : MonoBehaviour
{
    [SerializeField]
    TextBoxDisplay textboxPrefab;

    Dictionary<string, TextBoxDisplay> textboxes = new Dictionary<string, TextBoxDisplay>();

    Network.TextBoxes networkVar;

    void Start()
    {
        networkVar = Network.NetworkVariables.Instance.GetVariableInstance<Network.TextBoxes>();
        networkVar.OnUpdate += OnNetworkVarUpdate;
        // Applies a list already held by the variable, so boxes received before this Start appear
        // without waiting for the next update.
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
            // Releasing T pushes the local copy of the variable to the server.
            networkVar.SendVar();
        }
    }

    void OnNetworkVarUpdate()
    {
        var array = networkVar.sfso.GetSFSArray("texts");
        if (array == null) return;
        for (int i = 0; i < array.Count; i++)
        {
            var tboxSfso = array.GetSFSObject(i);
            string id = tboxSfso.GetUtfString("id");
            // A known id is updated in place. Duplicate ids in one array update the same box
            // twice, and the later entry wins.
            if (textboxes.ContainsKey(id))
            {
                UpdateTextBox(textboxes[id], tboxSfso);
            }
            else if (textboxes.Count < 6)
            {
                // New ids are created only while fewer than six boxes exist; any further new id is
                // skipped on every update.
                CreateTextBox(id, tboxSfso);
            }
        }
    }

    void CreateTextBox(string id, Sfs2X.Entities.Data.ISFSObject sfso)
    {
        var textbox = Instantiate(textboxPrefab, transform);
        // Load must come before UpdateTextBox so that SetText scales from the prefab's scale.
        textbox.Load();

        textboxes.Add(id, textbox);
        UpdateTextBox(textbox, sfso);
    }

    void UpdateTextBox(TextBoxDisplay textbox, Sfs2X.Entities.Data.ISFSObject sfso)
    {
        string txt = sfso.GetUtfString("text");
        float scale = Util.GetFloatValue(sfso, "scale");
        textbox.SetText(txt, scale);

        bool enabled = sfso.GetBool("enabled");
        textbox.gameObject.SetActive(enabled);

        var positionSfsObject = sfso.GetSFSArray("position");
        float posy = Util.GetValueAtIndex(positionSfsObject, 0);
        float posr = Util.GetValueAtIndex(positionSfsObject, 1);
        float posp = Util.GetValueAtIndex(positionSfsObject, 2);
        // The middle value gets 1.5 added, so a value of 0 there still passes 1.5. The first and
        // third values are passed as given.
        textbox.transform.localPosition = Util.GetSphericalToCartesian(posy, 1.5f + posr, posp);

        // With lookAt set, the box's forward axis is turned toward this controller's origin and
        // the rotation array is not read.
        if (sfso.GetBool("lookAt"))
        {
            textbox.transform.LookAt(transform);
        }
        else
        {
            var rotationsfsObject = sfso.GetSFSArray("rotation");
            float rotationy = Util.GetValueAtIndex(rotationsfsObject, 0);
            float rotationr = Util.GetValueAtIndex(rotationsfsObject, 1);
            float rotationp = Util.GetValueAtIndex(rotationsfsObject, 2);
            // Array indices 0, 1 and 2 become the x, y and z Euler angles in degrees.
            textbox.transform.localEulerAngles = new Vector3(rotationy, rotationr, rotationp);
        }
    }
}
