using System.Windows;

namespace CrashReporting
{
  /// <summary>
  /// Interaction logic for App.xaml
  /// </summary>
  public partial class App : Application
  {
    
  }
}
