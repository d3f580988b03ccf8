// Stand-in for the XR Interaction Toolkit (UnityEngine.XR.Interaction.Toolkit): the ray interactor and its line visual as plain components; the ray's hit is state the player sets.
namespace UnityEngine.XR.Interaction.Toolkit
{
    internal static class NamespaceAnchor { }
}

namespace UnityEngine.XR.Interaction.Toolkit.UI
{
    internal static class NamespaceAnchor { }
}

namespace UnityEngine.XR.Interaction.Toolkit.Samples.StarterAssets
{
    internal static class NamespaceAnchor { }
}

namespace UnityEngine.XR.Interaction.Toolkit.Interactors
{
    public class XRRayInteractor : MonoBehaviour
    {
        public bool hasHit;
        public Vector3 hitPosition;
        public Vector3 hitNormal;

        public bool TryGetHitInfo(out Vector3 position, out Vector3 normal, out int positionInLine, out bool isValidTarget)
        {
            position = hitPosition;
            normal = hitNormal;
            positionInLine = 0;
            isValidTarget = hasHit;
            return hasHit;
        }
    }
}

namespace UnityEngine.XR.Interaction.Toolkit.Interactors.Visuals
{
    public class XRInteractorLineVisual : MonoBehaviour { }
}
