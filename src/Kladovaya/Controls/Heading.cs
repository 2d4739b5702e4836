/*
 * A TextBlock that drops the inherited TextBlock style for one keyed by the Heading type.
 */
using System.Windows;
using System.Windows.Controls;

namespace Kladovaya.Controls
{
    public class Heading : TextBlock
    {
        static Heading()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Heading),
                new FrameworkPropertyMetadata(typeof(Heading)));
        }
    }
}
