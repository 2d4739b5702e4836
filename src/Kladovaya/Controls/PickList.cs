using System.Windows.Controls;

namespace Kladovaya.Controls
{
    /// <summary>
    /// A drop-down picker. It keeps the ComboBox's own style, and items show by ToString().
    /// </summary>
    public class PickList : ComboBox
    {
    }
}
