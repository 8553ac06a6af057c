// Stand-in of the Unity engine (UnityEngine): 3D, audio and effects hold their data; nothing is drawn or heard.
// An Animation plays a clip for its length on the one clock.
namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public static Camera main { get { return FindObjectOfType<Camera>(); } }
    }

    public class AssetBundle : Object
    {
        public Object mainAsset { get { return null; } }
        public void Unload(bool unloadAllLoadedObjects) { }
    }
}
