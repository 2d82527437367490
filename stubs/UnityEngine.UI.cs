// Stand-in for Unity's UI, SceneManagement and TextMeshPro (not Unity's code): the members the
// game's scripts call. The Play host prints the UI as the screen.
namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public float fillAmount = 1;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Takes effect at the end of the frame, as in Unity.
        public static void LoadScene(string sceneName) => Engine.pending = sceneName;
    }
}

namespace TMPro
{
    // The scripts only name the namespace; a namespace is only emitted with a type in it.
    internal static class Namespace { }
}
