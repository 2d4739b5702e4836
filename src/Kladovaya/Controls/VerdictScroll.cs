/*
 * A read-only, multi-line TextBox subclass styled under its own type key.
 */
using System.Windows;
using System.Windows.Controls;

namespace Kladovaya.Controls
{
    public class VerdictScroll : TextBox
    {
        static VerdictScroll()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(VerdictScroll),
                new FrameworkPropertyMetadata(typeof(VerdictScroll)));
        }

        public VerdictScroll()
        {
            // These are local values, which outrank style setters, so a theme cannot undo them.
            IsReadOnly = true;
            AcceptsReturn = true;
        }
    }
}
