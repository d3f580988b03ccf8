/*
 * Declares a component with a Load method that takes an array of component keys; its Start, Update
 * and Load contain no statements.
 */
using UnityEngine;

public class ComponentsLoader : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void Load(string[] componetKeys)
    {
        
    }
}
