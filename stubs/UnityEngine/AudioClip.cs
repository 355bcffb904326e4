// Stands in for UnityEngine.AudioClip (a blank sound asset).
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public AudioClip() { }
    }
}
