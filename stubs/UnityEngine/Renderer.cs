// Stands in for UnityEngine.Renderer and TrailRenderer (draw nothing; keep their settings).
namespace UnityEngine
{
    public class Renderer : Component
    {
        // A renderer comes with a material of its own, as one made in the editor does.
        Material m_SharedMaterial = new Material();

        public bool enabled { get; set; } = true;

        public Material sharedMaterial
        {
            get { return m_SharedMaterial; }
            set { m_SharedMaterial = value; }
        }
    }

    public sealed class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
    }
}
