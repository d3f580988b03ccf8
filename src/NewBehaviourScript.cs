using UnityEngine;
using UnityEngine.XR;

/// <summary>
/// Start and Update are empty, so attaching this changes nothing.
/// </summary>
public class NewBehaviourScript : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

       

    }

}
