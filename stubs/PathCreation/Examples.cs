// Stand-in for the Path Creator asset's samples (PathCreation.Examples): src only imports the namespace.
using UnityEngine;

namespace PathCreation.Examples
{
    public class PathFollower : MonoBehaviour { }
}
