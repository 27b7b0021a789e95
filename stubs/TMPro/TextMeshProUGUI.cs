// Stand-in for TextMeshPro's TextMeshProUGUI: its text, and enabled from Behaviour.
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : Behaviour
    {
        public string text = "";
    }
}
