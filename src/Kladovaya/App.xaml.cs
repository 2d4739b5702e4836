using System.Windows;

namespace Kladovaya
{
    public partial class App : Application
    {
    }
}
