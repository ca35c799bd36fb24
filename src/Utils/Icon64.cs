using System;
using System.IO;
using System.Linq;
using Xamarin.Forms;

namespace TalsaVex.Utils
{
    /// <summary>
    /// Icons kept as base64 PNG. The indexed icons are missing art: each slot holds a blank 1x1
    /// placeholder.
    /// </summary>
    public class Icon64
    {
        public const int PlusCircle = 0,
                         Cross = 4,
                         Check = 6;

        const string Blank = "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR4nGNgAAIAAAUAAXpeqz8AAAAASUVORK5CYII=";

        static readonly string[] icons = Enumerable.Repeat(Blank, 14).ToArray();

        public static ImageSource getIcon(int index)
        {
            return getIcon(icons[index]);
        }

        public static ImageSource getIcon(string base64)
        {
            return ImageSource.FromStream(() => new MemoryStream(Convert.FromBase64String(base64)));
        }
    }
}
