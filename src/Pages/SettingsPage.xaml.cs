using System.Windows;
using System.Windows.Controls;
using HappyBa.Code.Interfaces;
using Mnk.Library.Common.Log;
using Mnk.Library.WpfControls.Components.ElementItem;
using Mnk.Library.WpfControls.Components.Units;

namespace HappyBa.Pages
{
   public partial class SettingsPage
   {
      private readonly IDataCollector dataCollector;

      public SettingsPage()
      {
         InitializeComponent();

         // The container comes from the main window, so this page must be created only after
         // Application.Current.MainWindow is set to a MainWindow.
         var container = ((MainWindow) (Application.Current.MainWindow)).Container;
         dataCollector = container.GetInstance<IDataCollector>();
      }

      private void CollectClick( object sender, RoutedEventArgs e )
      {
         dataCollector.Collect();
      }

      private void CheckBox_Checked( object sender, RoutedEventArgs e )
      {
         // Forwards the template checkbox change to the list so its checked state follows the box.
         Projects.OnCheckChangedEvent( sender, e );
      }
   }
}
