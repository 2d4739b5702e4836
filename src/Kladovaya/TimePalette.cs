using System.Windows.Media;

namespace Kladovaya
{
    /// <summary>
    /// The Russian name of each time of day and the sky behind a mask at that time.
    /// </summary>
    public static class TimePalette
    {
        public static string Name(RiteTime t)
        {
            switch (t)
            {
                case RiteTime.Dawn:     return "Рассвет";
                case RiteTime.Morning:  return "Утро";
                case RiteTime.Day:      return "День";
                case RiteTime.Sunset:   return "Закат";
                case RiteTime.Dusk:     return "Сумерки";
                case RiteTime.Night:    return "Ночь";
                default:                return "Полночь";
            }
        }

        /// <summary>
        /// The sky's gradient: top is the colour high in the sky, bottom the horizon.
        /// </summary>
        public static void Colors(RiteTime t, out Color top, out Color bottom)
        {
            switch (t)
            {
                case RiteTime.Dawn:    top = Rgb(0x2E3A66); bottom = Rgb(0xF4B183); break;
                case RiteTime.Morning: top = Rgb(0x7FB3E0); bottom = Rgb(0xF6E3B4); break;
                case RiteTime.Day:     top = Rgb(0x4A97DA); bottom = Rgb(0xC4E2F5); break;
                case RiteTime.Sunset:  top = Rgb(0x3B2F5C); bottom = Rgb(0xF08A4B); break;
                case RiteTime.Dusk:    top = Rgb(0x1F2547); bottom = Rgb(0x6A5A8C); break;
                case RiteTime.Night:   top = Rgb(0x0B1026); bottom = Rgb(0x1C2A4A); break;
                default:               top = Rgb(0x03040C); bottom = Rgb(0x0D1226); break;
            }
        }

        private static Color Rgb(int rgb)
        {
            return Color.FromRgb((byte)(rgb >> 16), (byte)(rgb >> 8), (byte)rgb);
        }
    }
}
