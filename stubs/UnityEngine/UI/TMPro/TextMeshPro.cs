// Stand-in for the Unity engine: TMPro.TextMeshPro, holds its text.
using UnityEngine;

namespace TMPro
{
    public class TextMeshPro : MonoBehaviour
    {
        public string text { get; set; } = "";
    }
}
