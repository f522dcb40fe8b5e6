using System.Windows;

namespace QrMenuEntegrasyon
{
    public partial class App : Application
    {
    }
}
