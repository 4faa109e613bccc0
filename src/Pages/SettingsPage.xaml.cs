/*
 * Shows and edits the current profile's settings, taken from the Config in the main window's
 * service container. On each refresh it fills the password box and project list, and merges roles,
 * states and users from the cached metrics into the profile's search filters. Refreshes come from
 * DataContextChanged and from the data collector's OnDataChanged event. Password edits go straight
 * back into the profile, and the Collect button starts a new data collection.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using HappyBa.Code.Interfaces;
using LightInject;
using Mnk.Library.Common.Log;
using Mnk.Library.Common.UI.Model;
using Mnk.Library.Common.UI.ModelsContainers;
using Mnk.Library.WpfControls.Components.Units;

namespace HappyBa.Pages
{
   public partial class SettingsPage
   {
      private readonly IDataCollector dataCollector;
      private readonly IServiceContainer container;

      public SettingsPage()
      {
         InitializeComponent();

         // The cast requires Application.Current.MainWindow to be a MainWindow whose Container is
         // already set when this page is built.
         container = ((MainWindow) (Application.Current.MainWindow)).Container;
         dataCollector = container.GetInstance<IDataCollector>();
         // Collector updates reuse the DataContextChanged handler, which never reads its event
         // args, so a default value is passed.
         dataCollector.OnDataChanged += (o, e) => OnDataContextChanged( o, default(DependencyPropertyChangedEventArgs) );
         DataContextChanged          += OnDataContextChanged;
      }

      private void OnDataContextChanged( object sender, DependencyPropertyChangedEventArgs e )
      {
         var profile = container.GetInstance<Config>().Current;
         // With no profile selected, the controls keep whatever they showed before.
         if (profile == null)
            return;
         Password.Password = profile.Connection.Password ?? string.Empty;
         Projects.Configure( profile.Projects, name => new Project { Key = name } );

         // Values met for the first time are added checked, so new data is shown until the user
         // unchecks it.
         var metrics = container.GetInstance<IDataCache>().Metrics;
         Add( profile.Search.Roles, metrics.Roles.Select( x => new CheckableData { Key = x, IsChecked = true } ) );
         Add( profile.Search.States, metrics.States.Select( x => new CheckableData { Key = x, IsChecked = true } ) );
         // Users are matched by their ToString text, while the numeric Id is kept in Value.
         Add( profile.Search.Users, metrics.Users.Select( x => new CheckableData<int> { Key = x.ToString(), Value = x.Id, IsChecked = true } ) );
      }

      /// <summary>
      /// Appends only values whose Key is not already in items, so existing entries keep their
      /// checked state. Because Where runs lazily while items grows, a key repeated within values
      /// is added once.
      /// </summary>
      private static void Add<T>( CheckableDataCollection<T> items, IEnumerable<T> values ) where T : CheckableData
      {
         foreach (var value in values.Where( x => items.All( y => y.Key != x.Key ) ))
            items.Add( value );
      }

      private void PasswordChanged( object sender, RoutedEventArgs e )
      {
         var profile = container.GetInstance<Config>().Current;
         // Password edits made while no profile is selected are discarded.
         if (profile != null)
            profile.Connection.Password = Password.Password;
      }

      private void CollectClick( object sender, RoutedEventArgs e )
      {
         dataCollector.Collect();
      }

      private void CheckBox_Checked( object sender, RoutedEventArgs e )
      {
         Projects.OnCheckChangedEvent( sender, e );
      }
   }
}
