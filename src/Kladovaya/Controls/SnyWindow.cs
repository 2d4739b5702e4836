using System.Windows;

namespace Kladovaya.Controls
{
    public class SnyWindow : Window
    {
        /// <summary>
        /// Sized for three columns; the colours come from the application's brushes.
        /// </summary>
        public SnyWindow()
        {
            Title = "Кладовая";
            Width = 1280;
            Height = 800;
            SetResourceReference(BackgroundProperty, "ClayLightBrush");
            SetResourceReference(ForegroundProperty, "CharcoalBrush");
        }
    }
}
