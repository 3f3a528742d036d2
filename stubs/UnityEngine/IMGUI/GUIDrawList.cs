// Part of the stand-in for the Unity engine: what the last Repaint drew, for the player to print.
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace UnityEngine
{
    public static class GUIDrawList
    {
        /// <summary>The items of the last Repaint, in drawing order.</summary>
        public static readonly List<GUIDrawItem> Items = new List<GUIDrawItem>();

        /// <summary>One line per item: kind, screen rect, text, colour and state flags.</summary>
        public static string Print()
        {
            StringBuilder sb = new StringBuilder();
            foreach (GUIDrawItem i in Items)
            {
                Rect r = i.screenRect;
                Color c = i.color;
                sb.Append(string.Format(CultureInfo.InvariantCulture,
                    "{0,-16} ({1:0.##}, {2:0.##}, {3:0.##} x {4:0.##}) \"{5}\" rgba({6:0.##}, {7:0.##}, {8:0.##}, {9:0.##}) {10}",
                    i.kind, r.x, r.y, r.width, r.height, (i.text ?? "").Replace("\n", "\\n"), c.r, c.g, c.b, c.a, i.state).TrimEnd());
                sb.Append('\n');
            }
            return sb.ToString();
        }
    }
}
