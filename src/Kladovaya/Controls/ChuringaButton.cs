/*
 * A Button subclass that tells WPF to look up its default style under its own type rather than
 * Button's.
 */
using System.Windows;
using System.Windows.Controls;

namespace Kladovaya.Controls
{
    public class ChuringaButton : Button
    {
        static ChuringaButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ChuringaButton),
                new FrameworkPropertyMetadata(typeof(ChuringaButton)));
        }
    }
}
