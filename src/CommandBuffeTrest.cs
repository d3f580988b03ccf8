/*
 * Every frame it builds a new command buffer that renders into renderTexture with its own view and
 * orthographic projection. The buffer clears the texture to clearColor, draws the mesh and the
 * assigned renderer, and is then executed immediately. None of this depends on any scene camera.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class CommandBuffeTrest : MonoBehaviour
{
    public RenderTexture renderTexture;
    public Mesh mesh;
    public Material material;

    public Color clearColor;
    public float virtualCameraSize = 5;
    public Vector3 pos = new Vector3(0,0,-5);

    public Renderer renderer;
    
    
    // Start is called before the first frame update
    void Start()
    {
        
        drawCustom();
    }

    // Update is called once per frame
    void Update()
    {
        drawCustom();
    }

    private void OnPreRender()
    {
        
    }

    void drawCustom()
    {
        
        CommandBuffer commandBuffer = new CommandBuffer();
        commandBuffer.SetViewMatrix(Matrix4x4.TRS(pos, Quaternion.identity, Vector3.one));
        // The square ortho box spans -size to +size on both axes, so a size of 5 gives a 10-unit
        // view with depth from 0.1 to 1000.
        commandBuffer.SetProjectionMatrix(Matrix4x4.Ortho(-virtualCameraSize, virtualCameraSize, -virtualCameraSize, virtualCameraSize, 0.1f, 1000));
        commandBuffer.SetRenderTarget(renderTexture);
        commandBuffer.ClearRenderTarget(true, true, clearColor);
        // The mesh uses the same transform as the view matrix, placing it at pos.
        commandBuffer.DrawMesh(mesh, Matrix4x4.TRS(pos, Quaternion.identity, Vector3.one), material);
        commandBuffer.DrawRenderer(renderer,renderer.sharedMaterial);
        // Runs the recorded commands right away rather than at a camera event.
        Graphics.ExecuteCommandBuffer(commandBuffer);
    }
}
