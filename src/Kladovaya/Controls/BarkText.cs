/*
 * A TextBlock whose default look comes from a style keyed by its own type in this assembly's theme
 * dictionary.
 */
using System.Windows;
using System.Windows.Controls;

namespace Kladovaya.Controls
{
    public class BarkText : TextBlock
    {
        static BarkText()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(BarkText),
                new FrameworkPropertyMetadata(typeof(BarkText)));
        }
    }
}
