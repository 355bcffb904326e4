// Stands in for UnityEngine.GUI (immediate-mode GUI: nothing is drawn or pressed).
namespace UnityEngine
{
    public class GUI
    {
        public static Color backgroundColor { get; set; } = Color.white;

        public static bool Button(Rect position, string text) { return false; }
    }
}
