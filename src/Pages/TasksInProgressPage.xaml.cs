/*
 * Shows a tree of in-progress tasks and bugs, grouped under each developer they are assigned to.
 * The tree is rebuilt on a DataContext change, on the data collector's change event and on
 * Refresh. Each rebuild takes the cache and config from the main window's container, builds
 * Metrics, and keeps developers and in-progress items. It then groups the items by assignment and
 * fills the observable node collection bound to Items. Selecting an entity node shows that entity
 * in View.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using HappyBa.Code;
using HappyBa.Code.Data;
using HappyBa.Code.Interfaces;
using LightInject;
using Mnk.Library.Common.Models;
using Mnk.Library.WpfControls.Components.CheckableTreeView;

namespace HappyBa.Pages
{
    /// <summary>
    /// Interaction logic for TasksInProgressPage.xaml
    /// </summary>
    public partial class TasksInProgressPage
    {
        private IDataCache dataCache;
        private Config config;
        private readonly ObservableCollection<Node> nodes = new ObservableCollection<Node>();
        private readonly IServiceContainer container;

        public TasksInProgressPage()
        {
            InitializeComponent();

            // Requires Application.Current.MainWindow to already be a MainWindow when the page is
            // constructed, or the cast fails.
            container = ((MainWindow)Application.Current.MainWindow).Container;

            var dataCollector = container.GetInstance<IDataCollector>();
            // The data-changed event is routed into the same rebuild handler with default args;
            // the handler never reads its arguments.
            dataCollector.OnDataChanged += (o, e) => OnDataContextChanged(o, default(DependencyPropertyChangedEventArgs));

            DataContextChanged += OnDataContextChanged;

            Items.ItemsSource = nodes;
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            dataCache = this.container.GetInstance<IDataCache>();
            config = this.container.GetInstance<Config>();

            // With no current config the page returns early, so nodes and Info keep whatever the
            // previous rebuild left.
            if (config.Current == null)
            {
                return;
            }

            var metrics = new Code.Data.Metrics(dataCache.Metrics.Data, new MetricsSearch(config.Current.Search));

            var entities = metrics.Users.Where(metrics.IsDeveloper).ToArray();
            // Bugs are cast to the shared base type so they can be concatenated with tasks into
            // one in-progress list.
            var allItems = metrics.Bugs.Cast<UIEstimatableEntityBase>().Concat(metrics.Tasks).Where(metrics.IsInProgress).ToArray();

            Info.Text = string.Format("Tasks: {0}, Bugs: {1}", allItems.Count(metrics.IsTask), allItems.Count(metrics.IsBug));

            // Items are matched by assignee Id. An item assigned to two developers appears under
            // both, and a developer with no matches still gets a node with an empty list.
            var items = entities.Select(x => new UserTasks
            {
                Entity = x,
                Items = allItems.Where(i => i.Assignments.Any(a => a.GeneralUser.Id == x.Id)).Cast<UIStatebleEntityBase>().ToArray()
            }).ToArray();

            SetItems(items);
        }

        private void SetItems(IEnumerable<UserTasks> items)
        {
            nodes.Clear();
            if (items != null)
            {
                foreach (var userTasks in items)
                {
                    nodes.Add(BuildTree(userTasks, false));
                }
            }

            // Forces the tree view to re-read the collection after the bulk clear and add.
            Items.Items.Refresh();
        }

        /// <summary>
        /// A node starts expanded only while no level above it, nor its own parent level, had more
        /// than one child. A user with one task leaves both nodes expanded. A user with three tasks
        /// stays expanded, but each task, and everything below it, starts collapsed. Every child is
        /// cast to NodeEntityAdapter.
        /// </summary>
        private static Node BuildTree(UserTasks item, bool childrensFinded, params Node[] parents)
        {
            var result = new Node { Data = item, IsExpanded = !childrensFinded };
            foreach (var parent in parents)
            {
                result.Parent.Add(parent);
            }

            var children = result.Data.Children;
            foreach (
                var node in
                    children.Select(
                        i =>
                        {
                            var entity = (((NodeEntityAdapter)i).Entity);
                            return BuildTree(entity, childrensFinded || children.Count > 1, result);
                        }))
            {
                result.Children.Add(node);
            }

            return result;
        }

        /// <summary>
        /// Same recursion for entity nodes, which wrap the entity in a NodeEntityAdapter so that
        /// selection can recover it.
        /// </summary>
        private static Node BuildTree(UIEntityBase item, bool childrensFinded, params Node[] parents)
        {
            var result = new Node { Data = new NodeEntityAdapter(item), IsExpanded = !childrensFinded };
            foreach (var parent in parents)
            {
                result.Parent.Add(parent);
            }

            var children = result.Data.Children;
            foreach (
                var node in
                    children.Select(
                        i =>
                        {
                            var entity = (((NodeEntityAdapter)i).Entity);
                            return BuildTree(entity, childrensFinded || children.Count > 1, result);
                        }))
            {
                result.Children.Add(node);
            }

            return result;
        }

        void RefreshClick(object sender, RoutedEventArgs e)
        {
            OnDataContextChanged(sender, default(DependencyPropertyChangedEventArgs));
        }

        void SelectionChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (Items.SelectedValue != null)
            {
                // User nodes hold UserTasks, not an adapter, so selecting one yields null here and
                // clears View.
                var node = ((Node)Items.SelectedValue).Data as NodeEntityAdapter;
                if (node != null)
                {
                    View.DataContext = node.Entity;
                    return;
                }
            }

            View.DataContext = null;
        }
    }
}
