/*
 * Filters cached metrics data into a tree of projects and fills the status bar with counts for a
 * WPF search page. SearchClick runs on every data-collector change and every DataContext change.
 * Each run fetches Config and IDataCache from the container again. It builds one predicate from
 * the query text, state, type and two checkboxes, and hands it with the config's search settings
 * to Metrics. BuildTree turns the resulting projects into nodes, and SelectionChanged shows the
 * selected node's entity in InfoView.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using HappyBa.Code;
using HappyBa.Code.Data;
using HappyBa.Code.Interfaces;
using LightInject;
using Mnk.Library.Common.Models;
using Mnk.Library.WpfControls.Components.CheckableTreeView;
using Node = Mnk.Library.WpfControls.Components.CheckableTreeView.Node;

namespace HappyBa.Pages
{
	/// <summary>
	/// Interaction logic for SearchPage.xaml
	/// </summary>
	public partial class SearchPage
	{
		#region Fields

		private readonly ObservableCollection<Node> nodes = new ObservableCollection<Node>();
		private readonly LightInject.IServiceContainer container;
		private Config config;
		private IDataCache dataCache;

		#endregion

		#region .ctors

		public SearchPage()
		{
			InitializeComponent();
			container = ((MainWindow)Application.Current.MainWindow).Container;
			// Both handlers pass null event args, so a data refresh or context change runs the
			// same path as a button click.
			container.GetInstance<IDataCollector>().OnDataChanged += (o, e) => SearchClick(o, null);
			DataContextChanged += (o, e) => SearchClick(o, null);
			View.ItemsSource = nodes;
		}

		#endregion

		#region Methods

		private void SearchClick(object sender, RoutedEventArgs e)
		{
			if (container == null)
			{
				return;
			}
			// Config and the cache are looked up again on every search, so each run uses whatever
			// instances the container currently returns.
			config= container.GetInstance<Config>();
			dataCache = container.GetInstance<IDataCache>();
			// With no current configuration there are no search settings, so nothing is rebuilt.
			if (config.Current == null)
			{
				return;
			}
			// Called with null args, this updates InfoView from the current selection before the
			// tree is rebuilt.
			SelectionChanged(sender, null);
			var metrics = DoSearch();
			SetItems(metrics.Projects);
			sbReleases.Content = metrics.Projects.Length;
			sbUserStories.Content = metrics.UserStories.Count;
			sbTasks.Content = metrics.Tasks.Count;
			sbBugs.Content = metrics.Bugs.Count;
			// User stories are left out, so the done, in-development, not-started and failed
			// counts cover only the other estimatable entities.
			var entities = metrics.EstimatableEntities.Where(x => !(x is UIUserStory)).ToArray();
			sbDone.Content = entities.Where(metrics.IsFinished).Count();
			sbInDevelopment.Content = entities.Where(metrics.IsInProgress).Count();
			sbNotStarted.Content = entities.Count(metrics.IsReadyForDevelopment);
			sbFailed.Content = entities.Where(metrics.IsFailed).Count();
			sbNotResolvedImpediments.Content =
				metrics.Impediments.Count(x => !metrics.IsResolved(x));
		}

		private Metrics DoSearch()
		{
			return new Metrics(dataCache.Metrics.Data, new MetricsSearch(config.Current.Search, GetSearcher()));
		}

		private Func<UIStatebleEntityBase, bool> GetSearcher()
		{
			var str = Querry.Text.Trim();
			Func<UIStatebleEntityBase, bool> search = GetFilterBySearchBy(str);
			// The state filter wraps the text filter, and the type filter then wraps both, so type
			// rules are applied last.
			search = GetFilterByState(search);
			search = GetFilterByType(search);
			if (HideResolvedImpediments.IsChecked==true)
			{
				var oldSearch = search;
				// Resolved impediments are rejected, while other entities keep the earlier result.
				search = x => oldSearch(x) && (!(x is UIImpediment) || !dataCache.Metrics.IsResolved((UIImpediment)x));
			}
			if (HideEmptyUserStories.IsChecked==true)
			{
				var oldSearch = search;
				// A user story passes only if it has at least one bug, task or impediment.
				search = x => oldSearch(x) && (!(x is UIUserStory) ||
					((UIUserStory)x).Bugs.Any() || ((UIUserStory)x).Tasks.Any() || ((UIUserStory)x).Impediments.Any());
			}

			return search;
		}

		private Func<UIStatebleEntityBase, bool> GetFilterBySearchBy(string str)
		{
			// An empty or whitespace-only query matches every entity.
			if (string.IsNullOrEmpty(str))
			{
				return x => true;
			}
			switch (FilterSearchBy.SelectedIndex)
			{
				case 0:
					// Ids are compared as invariant-culture text, so the query "12" matches ids
					// 12, 112 and 1203. A null description is treated as empty.
					return x => x.Id.ToString(CultureInfo.InvariantCulture).IndexOf(str, StringComparison.OrdinalIgnoreCase) != -1 ||
						x.Name.IndexOf(str, StringComparison.OrdinalIgnoreCase) != -1 ||
						(x.Description ?? string.Empty).IndexOf(str, StringComparison.OrdinalIgnoreCase) != -1;
				case 1:
					return x => x.Id.ToString(CultureInfo.InvariantCulture).IndexOf(str, StringComparison.OrdinalIgnoreCase) != -1;
				case 2:
					return x => x.Name.IndexOf(str, StringComparison.OrdinalIgnoreCase) != -1;
				case 3:
					return x => (x.Description ?? string.Empty).IndexOf(str, StringComparison.OrdinalIgnoreCase) != -1;
				default:
					// Any other index, including -1 when nothing is selected, throws.
					throw new ArgumentException("Unknown searchby: " + FilterSearchBy.SelectedValue);
			}
		}

		private Func<UIStatebleEntityBase, bool> GetFilterByType(Func<UIStatebleEntityBase, bool> search)
		{
			switch (FilterType.SelectedIndex)
			{
				case 0:
					return search;
				case 1:
					var oldSearch = search;
					// Tasks and bugs pass without checking the text or state filters. Other
					// entities still need the earlier predicate.
					return x => x is UITask || x is UIBug || oldSearch(x);
				case 2:
					oldSearch = search;
					return x => x is UIUserStory || oldSearch(x);
				case 3:
					oldSearch = search;
					// Bugs are always rejected, and user stories always pass.
					return x => !(x is UIBug) && (x is UIUserStory || oldSearch(x));
				case 4:
					oldSearch = search;
					return x => !(x is UITask) && (x is UIUserStory || oldSearch(x));
				default:
					throw new ArgumentException("Unknown type: " + FilterType.SelectedValue);
			}
		}

		private Func<UIStatebleEntityBase, bool> GetFilterByState(Func<UIStatebleEntityBase, bool> search)
		{
			switch (FilterState.SelectedIndex)
			{
				case 0:
					return search;
				case 1:
					// State checks use the cache's Metrics, not the Metrics built for this search.
					return x => search(x) && dataCache.Metrics.IsReadyForDevelopment(x);
				case 2:
					return x => search(x) && dataCache.Metrics.IsInProgress(x);
				case 3:
					return x => search(x) && dataCache.Metrics.IsFinished(x);
				case 4:
					return x => search(x) && dataCache.Metrics.IsFailed(x);
				default:
					throw new ArgumentException("Unknown state: " + FilterState.SelectedValue);
			}
		}

		private void SetItems(IEnumerable<UIEntityBase> items)
		{
			// The whole tree is rebuilt each time. Null items leave it empty.
			nodes.Clear();
			if (items != null)
			{
				foreach (var item in items)
				{
					nodes.Add(BuildTree(item, false));
				}
			}
			View.Items.Refresh();
		}

		/// <summary>
		/// A node starts expanded only if no ancestor has more than one child. For example, if the
		/// root has one child and that child has three, the root and the child are expanded and the
		/// three grandchildren start collapsed.
		/// </summary>
		private static Node BuildTree(UIEntityBase item, bool childrensFinded, params Node[] parents)
		{
			var result = new Node
			{
				Data = new NodeEntityAdapter(item),
				IsExpanded = !childrensFinded
			};
			foreach (var node in parents)
			{
				result.Parent.Add(node);
			}

			foreach (IHasChildren child in result.Data.Children)
			{
				var entity = ((NodeEntityAdapter)child).Entity;
				// Once childrensFinded is true, it stays true for every deeper level.
				result.Children.Add(BuildTree(entity, childrensFinded || result.Data.Children.Count > 1, result));
			}
			return result;
		}

		private void SelectionChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
		{
			if (View.SelectedValue == null)
			{
				InfoView.DataContext = null;
				return;
			}
			// Assumes the tree's selected value is a Node whose Data is a NodeEntityAdapter.
			var node = (Node)View.SelectedValue;
			var value = (NodeEntityAdapter)node.Data;
			var entity = value.Entity;
			InfoView.DataContext = entity;
		}

		#endregion
	}
}
