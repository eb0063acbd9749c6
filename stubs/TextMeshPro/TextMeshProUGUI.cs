// Stand-in for TextMesh Pro (TMPro): plain. A UI label only keeps its text.
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : MonoBehaviour
    {
        public string text;
    }
}
