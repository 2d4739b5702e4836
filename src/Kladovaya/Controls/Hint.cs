/*
 * A TextBlock whose default style is looked up under the Hint type, not TextBlock's.
 */
using System.Windows;
using System.Windows.Controls;

namespace Kladovaya.Controls
{
    public class Hint : TextBlock
    {
        static Hint()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Hint),
                new FrameworkPropertyMetadata(typeof(Hint)));
        }
    }
}
