/*
 * Builds the app's main window: a service container is made from a config serializer and supplies
 * the shared Config and every service. If the single-instance check passes, the window binds to
 * Config, wires profile switching, starts an update check in the background, loads the default
 * theme and may collect data once loaded. Closing saves Config and disposes the container.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Markup;
using System.Windows.Media;
using HappyBa.Code;
using HappyBa.Code.Interfaces;
using HappyBa.Localization;
using LightInject;
using Mnk.Library.CodePlex;
using Mnk.Library.Common.SaveLoad;
using Mnk.Library.WpfControls;
using Mnk.Library.WpfControls.Dialogs;
using OneInstanceMainWindow = Mnk.Library.WpfControls.OneInstance.MainWindow;

namespace HappyBa
{
  public partial class MainWindow : DialogWindow
  {
    #region Private fields

    /// <summary>
    /// Reads and writes the config file in the user root folder; the registrar gets it at startup
    /// and OnClosing uses it to save.
    /// </summary>
    private readonly ConfigurationSerializer<Config> serializer =
      new ConfigurationSerializer<Config>(Path.Combine(Folders.UserRootFolder, "configuration.config"));

    #endregion

    #region Public properties

    public IServiceContainer Container { get; private set; }

    public Config Config { get; set; }

    #endregion

    #region .ctors

    public MainWindow() {
      RenderOptions.ProcessRenderMode = RenderMode.SoftwareOnly;

      Container = ServicesRegistrar.Register(serializer);
      Config = Container.GetInstance<Config>();

      InitializeComponent();
      // When Init returns false, the rest of the setup is skipped.
      if (!OneInstanceMainWindow.Init(this)) return;

      Title = GetCaption();
      DataContext = Config;
      Profile.Configure(Config.Profiles, name => new Profile { Key = name }, Config.SelectedProfile, ProfileChanged);

      // Runs on a pool thread so the constructor does not wait for the update check.
      ThreadPool.QueueUserWorkItem(o => Container.GetInstance<IAutoUpdater>().TryUpdate(false));

      Container.GetInstance<IThemesManager>().Load("Default.xaml");

      var profile = Config.Current;
      if (profile != null && profile.Connection.CollectOnStartup) {
        // Collection waits for the Loaded event and happens only when the current profile asks for
        // it.
        Loaded += (o, e) => Container.GetInstance<IDataCollector>().Collect();
      }
    }

    #endregion

    #region Private methods

    private static string GetCaption() {
      Version version = Assembly.GetExecutingAssembly().GetName().Version;
      return $"{HappyBaLang.Caption} {version.Major}.{version.Minor}";
    }

    protected override void OnClosing(System.ComponentModel.CancelEventArgs e) {
      serializer.Save(Container.GetInstance<Config>());
      Container.GetInstance<ILogsSender>().SendIfNeed();
      // Disposal comes last because the two calls above still resolve services from the container.
      Container.Dispose();
    }

    private void ProfileChanged(Profile profile) {
      Config.SelectedProfile = profile?.Key;
      // Clearing DataContext first makes the pages rebind to the selected profile.
      DataContext = null;
      DataContext = Config;
    }

    private void TabChanged(object sender, SelectionChangedEventArgs e) {
      // Selecting tab 0 or 1 gives tab 1 the cache's current metrics.
      switch (Tabs.SelectedIndex) {
        case 0:
        case 1:
          ((TabItem) Tabs.Items[1]).DataContext = Container.GetInstance<IDataCache>().Metrics;
          break;
      }
    }

    #endregion
  }
}
