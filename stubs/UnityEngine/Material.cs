// Stands in for UnityEngine.Material (a blank material; only the render queue is kept).
namespace UnityEngine
{
    public class Material : Object
    {
        public Material() { }

        public int renderQueue { get; set; } = 2000;
    }
}
