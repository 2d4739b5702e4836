/*
 * A TextBox subclass with a bindable Placeholder string, styled under its own type key.
 */
using System.Windows;
using System.Windows.Controls;

namespace Kladovaya.Controls
{
    public class DreamBox : TextBox
    {
        /// <summary>
        /// Registering Placeholder as a dependency property lets styles, templates and bindings
        /// read or set it.
        /// </summary>
        public static readonly DependencyProperty PlaceholderProperty =
            DependencyProperty.Register("Placeholder", typeof(string), typeof(DreamBox),
                new PropertyMetadata(""));

        static DreamBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DreamBox),
                new FrameworkPropertyMetadata(typeof(DreamBox)));
        }

        public string Placeholder
        {
            get { return (string)GetValue(PlaceholderProperty); }
            set { SetValue(PlaceholderProperty, value); }
        }
    }
}
