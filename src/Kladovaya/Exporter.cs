using System;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Kladovaya
{
    /// <summary>
    /// Writes a mask's picture on its sky as a PNG, and its texts beside it as a .txt.
    /// </summary>
    public static class Exporter
    {
        public static string ExportDir
        {
            get
            {
                return Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.MyPictures), "Kladovaya");
            }
        }

        /// <summary>
        /// Renders a w×h PNG named after the people's Folder and the mask's Id, writes the .txt of
        /// the same name and returns the PNG's path. Errors are left to the caller.
        /// </summary>
        public static string Export(Mask m, int w, int h)
        {
            Directory.CreateDirectory(ExportDir);

            Color top, bottom;
            TimePalette.Colors(m.Time, out top, out bottom);
            var picture = SvgRenderer.Load(m.Svg);
            Rect b = picture.Bounds;
            double scale = Math.Min(w / b.Width, h / b.Height);

            var visual = new DrawingVisual();
            using (var dc = visual.RenderOpen())
            {
                dc.DrawRectangle(new LinearGradientBrush(top, bottom, 90), null, new Rect(0, 0, w, h));
                // Fitted and centred: the picture's bounds are scaled, then moved to the middle.
                dc.PushTransform(new TranslateTransform((w - b.Width * scale) / 2 - b.X * scale,
                                                        (h - b.Height * scale) / 2 - b.Y * scale));
                dc.PushTransform(new ScaleTransform(scale, scale));
                dc.DrawDrawing(picture);
                dc.Pop();
                dc.Pop();
            }
            var bitmap = new RenderTargetBitmap(w, h, 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(visual);

            string png = Path.Combine(ExportDir, m.People.Folder + "-" + m.Id + ".png");
            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bitmap));
            using (var f = File.Create(png)) encoder.Save(f);
            File.WriteAllText(Path.ChangeExtension(png, ".txt"), Text(m));
            return png;
        }

        private static string Text(Mask m)
        {
            var sb = new StringBuilder();
            sb.AppendLine(m.Name);
            sb.AppendLine(m.People.Name + " · " + m.People.Region);
            sb.AppendLine("Время: " + TimePalette.Name(m.Time)
                          + (string.IsNullOrEmpty(m.TimeNote) ? "" : ", " + m.TimeNote));
            sb.AppendLine();
            // The sections in the order the middle column shows them; empty ones are left out.
            string[] sections =
            {
                "МАСКА", m.Look,
                "ЗНАЧЕНИЕ", m.Meaning,
                "КТО НОСИТ", m.Wearer,
                "ВХОД В РОЛЬ — ТРАДИЦИЯ", m.Entry,
                "СТРАХ, С КОТОРЫМ РАБОТАЕТ", m.Fear,
                "СЕССИЯ ПСИХОДРАМЫ", m.Session,
                "ПРЕДОСТОРОЖНОСТИ", m.Cautions
            };
            for (int i = 0; i < sections.Length; i += 2)
            {
                if (string.IsNullOrWhiteSpace(sections[i + 1])) continue;
                sb.AppendLine(sections[i]);
                sb.AppendLine(sections[i + 1].Trim());
                sb.AppendLine();
            }
            return sb.ToString();
        }
    }
}
