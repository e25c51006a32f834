// Stand-in for TextMeshPro: TextMeshProUGUI keeps its text and color only.
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
    }
}
