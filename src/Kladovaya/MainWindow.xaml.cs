/*
 * Shows the catalogue in a WPF window: a list of peoples, a summary of the chosen people, and a
 * list of its masks with a detail pane for the chosen mask. Choosing a people rebuilds the summary
 * text and the mask list, then selects that list's first mask. Choosing a mask loads its SVG
 * drawing through SvgRenderer, paints a time-of-day sky behind it and fills the detail text. Two
 * buttons export the selected mask at screen resolution and open the export folder.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Kladovaya.Controls;

namespace Kladovaya
{
    public partial class MainWindow : SnyWindow
    {
        public MainWindow()
        {
            InitializeComponent();
            Peoples.ItemsSource = Catalog.All;
            // Selecting the first entry fills the right-hand panes at start-up; an empty catalogue
            // leaves nothing selected.
            if (Catalog.All.Count > 0) Peoples.SelectedIndex = 0;
        }

        private void Peoples_Changed(object s, SelectionChangedEventArgs e)
        {
            // The cast yields null when nothing is selected, for example while the list is being
            // rebound, so the handler then leaves the panes unchanged.
            var p = Peoples.SelectedItem as People;
            if (p == null) return;
            PeopleTitle.Text = p.Name + " · " + p.Region;

            var sb = new StringBuilder();
            sb.AppendLine(p.Tradition.Trim());
            sb.AppendLine();
            sb.AppendLine("ПУТЬ В СЛУЖИТЕЛИ");
            sb.AppendLine(p.EntryGeneral.Trim());
            sb.AppendLine();
            sb.AppendLine("МАСКИ (" + p.Masks.Count + ")");
            foreach (var m in p.Masks)
            {
                sb.AppendLine("• " + m.Name + " — " + m.Look.Trim());
                sb.AppendLine("   " + m.Meaning.Trim());
                // TimeNote is appended after a comma only when present, and only the first
                // sentence of the fear is kept so each mask stays on one summary line.
                sb.AppendLine("   Время: " + TimePalette.Name(m.Time)
                              + (string.IsNullOrEmpty(m.TimeNote) ? "" : ", " + m.TimeNote)
                              + ". Страх: " + FirstSentence(m.Fear));
            }
            PeopleText.Text = sb.ToString();

            // Masks are wrapped so the list shows their names through ToString; a people with no
            // masks clears the selection with -1.
            Masks.ItemsSource = p.Masks.Select(m => new MaskItem(m)).ToList();
            Masks.SelectedIndex = p.Masks.Count > 0 ? 0 : -1;
        }

        /// <summary>
        /// List entry that carries a Mask and shows its Name as the item text.
        /// </summary>
        private class MaskItem
        {
            public readonly Mask Mask;
            public MaskItem(Mask m) { Mask = m; }
            public override string ToString() { return Mask.Name; }
        }

        private void Masks_Changed(object s, SelectionChangedEventArgs e)
        {
            var item = Masks.SelectedItem as MaskItem;
            if (item == null) return;
            var m = item.Mask;

            // Load caches and freezes each drawing, so returning to a mask reuses the same
            // DrawingGroup.
            MaskImage.Source = new DrawingImage(SvgRenderer.Load(m.Svg));

            Color top, bottom;
            TimePalette.Colors(m.Time, out top, out bottom);
            // At angle 90 the gradient runs from top at the upper edge to bottom at the lower
            // edge.
            Sky.Background = new LinearGradientBrush(top, bottom, 90);
            // яркость верха неба, на котором лежит плашка, — для контраста надписи
            double lum = (0.299 * top.R + 0.587 * top.G + 0.114 * top.B) / 255.0;
            // Uses the Rec. 601 weights: a top colour of (255, 200, 100) gives (76.2 + 117.4 +
            // 11.4) / 255 ≈ 0.80, which counts as light, so the badge gets dark text on a faint
            // white plate.
            bool light = lum > 0.5;
            TimeBadge.Foreground = light ? (Brush)FindResource("CharcoalBrush") : (Brush)FindResource("ClayLightBrush");
            BadgePlate.Background = new SolidColorBrush(light
                ? Color.FromArgb(0x28, 0xFF, 0xFF, 0xFF) : Color.FromArgb(0x40, 0x00, 0x00, 0x00));
            BadgePlate.BorderBrush = new SolidColorBrush(light
                ? Color.FromArgb(0x55, 0x2B, 0x1B, 0x10) : Color.FromArgb(0x55, 0xFF, 0xFF, 0xFF));
            // The time name goes in capitals, with any TimeNote on a second line of the badge.
            TimeBadge.Text = TimePalette.Name(m.Time).ToUpperInvariant()
                + (string.IsNullOrEmpty(m.TimeNote) ? "" : "\n" + m.TimeNote);

            MaskTitle.Text = m.Name;
            MaskSub.Text = m.People.Name + " · " + FirstSentence(m.Fear);

            // Sec drops empty or whitespace-only fields, so masks lacking some texts show no empty
            // headings.
            var sb = new StringBuilder();
            Sec(sb, "МАСКА",                     m.Look);
            Sec(sb, "ЗНАЧЕНИЕ",                  m.Meaning);
            Sec(sb, "КТО НОСИТ",                 m.Wearer);
            Sec(sb, "ВХОД В РОЛЬ — ТРАДИЦИЯ",    m.Entry);
            Sec(sb, "СТРАХ, С КОТОРЫМ РАБОТАЕТ", m.Fear);
            Sec(sb, "СЕССИЯ ПСИХОДРАМЫ",         m.Session);
            Sec(sb, "ПРЕДОСТОРОЖНОСТИ",          m.Cautions);
            EntryText.Text = sb.ToString();
        }

        private void Export_Click(object s, RoutedEventArgs e)
        {
            var item = Masks.SelectedItem as MaskItem;
            if (item == null) return;
            try
            {
                // размер основного экрана
                int w = (int)SystemParameters.PrimaryScreenWidth;
                int h = (int)SystemParameters.PrimaryScreenHeight;
                // DIP → пиксели через масштаб монитора
                var src = PresentationSource.FromVisual(this);
                if (src != null && src.CompositionTarget != null)
                {
                    var dpi = src.CompositionTarget.TransformToDevice;
                    // M11 and M22 hold the monitor scale; a 1536-wide DIP screen at 125% gives
                    // 1536 × 1.25 = 1920 pixels.
                    w = (int)Math.Round(w * dpi.M11);
                    h = (int)Math.Round(h * dpi.M22);
                }
                if (w < 800) { w = 1920; h = 1080; }   // запасной вариант, если экран не найден
                string path = Exporter.Export(item.Mask, w, h);
                // Success and failure are both reported in the subtitle line, which replaces the
                // people and fear text until another mask is chosen.
                MaskSub.Text = "Сохранено: " + System.IO.Path.GetFileName(path)
                             + " и .txt (" + w + "×" + h + ")";
            }
            catch (Exception ex)
            {
                MaskSub.Text = "Ошибка экспорта: " + ex.Message;
            }
        }

        private void Folder_Click(object s, RoutedEventArgs e)
        {
            // CreateDirectory does nothing when the folder exists and ensures Explorer is given a
            // real path before the first export.
            System.IO.Directory.CreateDirectory(Exporter.ExportDir);
            Process.Start("explorer.exe", Exporter.ExportDir);
        }

        /// <summary>
        /// Appends one titled section followed by a blank line, skipping fields with no text.
        /// </summary>
        private static void Sec(StringBuilder sb, string title, string text)
        {
            if (string.IsNullOrWhiteSpace(text)) return;
            sb.AppendLine(title);
            sb.AppendLine(text.Trim());
            sb.AppendLine();
        }

        /// <summary>
        /// Returns the text up to the first '.', ';' or newline; "Dark. Alone" gives "Dark". A
        /// delimiter at position 0 is not treated as a cut, so the whole trimmed text comes back.
        /// </summary>
        private static string FirstSentence(string t)
        {
            if (string.IsNullOrWhiteSpace(t)) return "";
            t = t.Trim();
            int i = t.IndexOfAny(new[] { '.', ';', '\n' });
            return i > 0 ? t.Substring(0, i) : t;
        }
    }
}
