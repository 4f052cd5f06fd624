// Stand-in for Unity's UI (UnityEngine.UI) and TextMesh Pro (TMPro): the colour and text that the
// scripts set, for the start to show.
namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Color color = Color.white;
    }
}

namespace TMPro
{
    public class TextMeshPro : UnityEngine.Component
    {
        public string text = "";
    }
}
