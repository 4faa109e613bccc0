/*
 * Lists the bugs and tasks that are ready for development under the current config's search. The
 * list is recomputed when the DataContext changes, when the data collector raises OnDataChanged,
 * and when Refresh is clicked. Each recompute resolves the cache and config from the main window's
 * container again.
 */
using System;
using System.Linq;
using System.Windows;
using HappyBa.Code;
using HappyBa.Code.Data;
using HappyBa.Code.Interfaces;
using LightInject;

namespace HappyBa.Pages
{
    /// <summary>
    /// Interaction logic for ReadyToDevPage.xaml
    /// </summary>
    public partial class ReadyToDevPage
    {
        private IDataCache dataCache;
        private Config config;
        private readonly IServiceContainer container;

        public ReadyToDevPage()
        {
            InitializeComponent();
            // This cast requires the application's main window to be a MainWindow instance that
            // already exists when the page is constructed.
            container = ((MainWindow) Application.Current.MainWindow).Container;
            var dataCollector = container.GetInstance<IDataCollector>();
            // The lambda adapts the collector event to the handler by passing default args, which
            // the handler never reads.
            dataCollector.OnDataChanged += (o, e) => OnDataContextChanged(o, default(DependencyPropertyChangedEventArgs));
            DataContextChanged += OnDataContextChanged;
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {

            dataCache =  container.GetInstance<IDataCache>();
            config = container.GetInstance<Config>();
            // With no current config, the method returns early and leaves the previous list and
            // counts on screen.
            if (config.Current == null) return;
            var metrics = new Metrics(dataCache.Metrics.Data, new MetricsSearch(config.Current.Search));
            // Bugs sorted by priority name come first, then tasks sorted the same way. The sort
            // compares name strings, not rank. The Where filter runs after Concat and keeps this
            // order.
            var items = metrics.Bugs.Cast<UIEstimatableEntityBase>().OrderBy(x => x.Priority.Name).Concat(
                metrics.Tasks.OrderBy(x=>x.Priority.Name)).Where(metrics.IsReadyForDevelopment).ToArray();
            // For example, 3 ready tasks and 2 ready bugs show "Tasks: 3, Bugs: 2".
            Info.Text = string.Format("Tasks: {0}, Bugs: {1}", items.Count(metrics.IsTask), items.Count(metrics.IsBug));
            Items.ItemsSource = items;
        }

        private void RefreshClick(object sender, RoutedEventArgs e)
        {
            // Refresh reruns the same rebuild with empty event args.
            OnDataContextChanged(sender, default(DependencyPropertyChangedEventArgs));
        }
    }
}
