// Stand-in for UnityEngine.Rendering (Unity is not here): a command buffer that records nothing, and the enums src names.
namespace UnityEngine.Rendering
{
    public enum CameraEvent { AfterEverything = 22 }

    public enum BlendMode { SrcAlpha = 5, OneMinusSrcAlpha = 10 }

    public class CommandBuffer
    {
        public void Clear() { }
        public void DrawMesh(Mesh _mesh, Matrix4x4 _matrix, Material _material) { }
        public void Release() { }
    }
}
