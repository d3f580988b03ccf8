// Stand-in for UnityEngine.Rendering.CommandBuffer and Graphics: the command list is accepted and run as a no-op, since nothing is drawn here.
namespace UnityEngine.Rendering
{
    public class CommandBuffer
    {
        public void SetViewMatrix(Matrix4x4 view) { }
        public void SetProjectionMatrix(Matrix4x4 proj) { }
        public void SetRenderTarget(RenderTexture rt) { }
        public void ClearRenderTarget(bool clearDepth, bool clearColor, Color backgroundColor) { }
        public void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material) { }
        public void DrawRenderer(Renderer renderer, Material material) { }
    }
}

namespace UnityEngine
{
    public static class Graphics
    {
        public static void ExecuteCommandBuffer(Rendering.CommandBuffer buffer) { }
    }
}
