using System.Windows;

namespace BRIRAVAN
{
    /// <summary>
    /// Program girişi; ana pencere wAnaSayfa App.xaml'daki StartupUri ile açılır.
    /// </summary>
    public partial class App : Application
    {
    }
}
