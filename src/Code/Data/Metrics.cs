/*
 * Builds a view of received project data for reporting. The constructor wraps each raw project
 * and, when a search is given, prunes it. It then flattens bugs, user stories and tasks into
 * lists, and derives from them the users, roles, types and states, the bugs per project and the
 * time entries per user. The Is* predicates classify an entity by its state name or runtime type,
 * and a user by the role recorded during that build. All properties are set by BuildTree and only
 * read afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using HappyBa.Code.Interfaces;

namespace HappyBa.Code.Data
{
	class Metrics : IMetrics
	{
		#region Members


		public ReceivedData Data { get; private set; }

		public UIProject[] Projects { get; private set; }
		/// <summary>
		/// Every assignment of every gathered entity; one person can appear many times.
		/// </summary>
		public IList<UIAssignment> Assignables { get; private set; }

		public ISet<string> Roles { get; private set; }
		public ISet<string> Types { get; private set; }
		public ISet<string> States { get; private set; }

		public IList<User> Users { get; private set; }
		/// <summary>
		/// Storing the role of every user.
		/// Key = User.Id, Value = Role name
		/// </summary>
		public IDictionary<int, string> UserRoleAssociations { get; private set; }

		/// <summary>
		/// Per project, its own bugs followed by the bugs under its user stories, after any
		/// filtering.
		/// </summary>
		public IDictionary<UIProject, UIBug[]> BugsByRelease { get; private set; }

		public IList<UIEstimatableEntityBase> EstimatableEntities { get; private set; }
		public IList<UIUserStory> UserStories { get; private set; }
		public IList<UITask> Tasks { get; private set; }
		public IList<UIBug> Bugs { get; private set; }

		public IList<UIImpediment> Impediments { get; private set; }

		public IDictionary<User, Time[]> UserTimes { get; private set; }

		#endregion
		#region Methods


		/// <summary>
		/// State names are compared ordinally and case-sensitively, so "done" is not finished; note
		/// that "Resolved" also satisfies IsResolved.
		/// </summary>
		public bool IsFinished(UIStatebleEntityBase entity)
		{
			var state = entity.EntityState.Name;

			return string.Equals(state, "Done")
				|| string.Equals(state, "Ready for Deployment to Regression")
				|| string.Equals(state, "Ready for Post Card Huddle")
				|| string.Equals(state, "In QA")
				|| string.Equals(state, "Ready for QA")
				|| string.Equals(state, "Resolved")
				|| string.Equals(state, "Ready to Deploy to QA");
		}
		public bool IsReadyForDevelopment(UIStatebleEntityBase entity)
		{
			var state = entity.EntityState.Name;

			return string.Equals(state, "Open")
				|| string.Equals(state, "Analysis in Progress")
				|| string.Equals(state, "Ready for Development")
				|| string.Equals(state, "Backlog");
		}
		public bool IsInProgress(UIStatebleEntityBase entity)
		{
			var state = entity.EntityState.Name;

			return string.Equals(state, "In Development")
				|| string.Equals(state, "Rework");
		}
		public bool IsResolved(UIStatebleEntityBase entity)
		{
			var state = entity.EntityState.Name;

			return string.Equals(state, "Resolved");
		}
		/// <summary>
		/// Substring match ignoring case, so both "Failed QA" and "QA fail" count.
		/// </summary>
		public bool IsFailed(UIStatebleEntityBase entity)
		{
			return entity.EntityState.Name.IndexOf("Fail", StringComparison.OrdinalIgnoreCase) != -1;
		}
		public bool IsDeveloper(User user)
		{
			// A user with no stored role (no assignment, or one excluded by the search users) is
			// not a developer.
			string role;

			return UserRoleAssociations.TryGetValue(user.Id, out role) && string.Equals(role, "Developer", StringComparison.OrdinalIgnoreCase);
		}
		public bool IsUserStory(UIStatebleEntityBase entity)
		{
			return entity is UIUserStory;
		}
		public bool IsBug(UIStatebleEntityBase entity)
		{
			return entity is UIBug;
		}
		public bool IsTask(UIStatebleEntityBase entity)
		{
			return entity is UITask;
		}

		#endregion
		#region Metrics

		public Metrics(ReceivedData data, MetricsSearch search = null)
		{
			Data = data;

			BuildTree(search);
		}

		private void BuildTree(MetricsSearch search)
		{
			// Filter replaces the bug, story, impediment and task arrays on these wrappers, so
			// later steps see only what passed the search.
			Projects = Data.Projects.Select(x => new UIProject(x, Data)).ToArray();
			if(search != null)
			{
				Projects = Projects.Select(x => Filter(x, search)).ToArray();
			}
			
			// Order is project bugs, then user stories, then each story's bugs followed by its
			// tasks; only tasks under user stories are gathered.
			EstimatableEntities = Projects.SelectMany(x =>
				x.Bugs
					.Concat(x.UserStories.Cast<UIEstimatableEntityBase>())
					.Concat(x.UserStories.SelectMany(y => y.Bugs.Cast<UIEstimatableEntityBase>().Concat(y.Tasks)))).ToArray();

			// Selected by EntityType.Name rather than runtime type; Cast throws if an entity named
			// "UserStory" is not a UIUserStory.
			UserStories = EstimatableEntities.Where(x => string.Equals(x.EntityType.Name, "UserStory")).Cast<UIUserStory>().ToArray();
			Tasks = EstimatableEntities.Where(x => string.Equals(x.EntityType.Name, "Task")).Cast<UITask>().ToArray();
			Bugs = EstimatableEntities.Where(x => string.Equals(x.EntityType.Name, "Bug")).Cast<UIBug>().ToArray();

			Assignables = EstimatableEntities.SelectMany(x => x.Assignments).ToArray();

			Impediments = EstimatableEntities.SelectMany(x => x.Impediments).ToArray();
			
			// One entry per user id, taking both the user object and the role from the first
			// assignment: assignments as Developer then QA record the user as Developer.
			var associations = Assignables.GroupBy(x => x.GeneralUser.Id).ToDictionary(x => x.First().GeneralUser, x => x.First().Role.Name);
			if(search != null)
			{
				// Dropping users here also removes them from Users, Roles and UserTimes below.
				associations = associations.Where(x => search.Users.Contains(x.Key.Id)).ToDictionary(x => x.Key, x => x.Value);
				// Filter only pruned user-story impediments; this also prunes those collected from
				// bugs and tasks.
				Impediments = Impediments.Where(x => CanInclude(x, search)).ToArray();
			}

			UserRoleAssociations = associations.ToDictionary(x => x.Key.Id, x => x.Value);
			Users = associations.Select(x => x.Key).OrderBy(x => x.FirstName).ToArray();

			Roles = new SortedSet<string>(associations.Select(x => x.Value));

			Types = new SortedSet<string>(EstimatableEntities.Select(x => x.EntityType.Name));

			States = new SortedSet<string>(EstimatableEntities.Cast<UIStatebleEntityBase>().Concat(Impediments).Select(x => x.EntityState.Name));
			
			BugsByRelease = Projects.ToDictionary(x => x, x => x.Bugs.Concat(x.UserStories.SelectMany(z => z.Bugs)).ToArray());

			// Times are matched by user id against all received times, with no state or role
			// filtering.
			UserTimes = Users.ToDictionary(x => x, x => Data.Times.Where(y => y.User.Id == x.Id).ToArray());
		}

		private UIProject Filter(UIProject project, MetricsSearch search)
		{
			project.Bugs = project.Bugs.Where(x => CanInclude(x, search)).ToArray();
			project.UserStories = project.UserStories.Where(x => CanInclude(x, search)).ToArray();

			foreach(var item in project.UserStories)
			{
				item.Impediments = item.Impediments.Where(x => CanInclude(x, search)).ToArray();
			
				item.Bugs = item.Bugs.Where(x => CanInclude(x, search)).ToArray();
			
				item.Tasks = item.Tasks.Where(x => CanInclude(x, search)).ToArray();
			}

			project.UserStories = project.UserStories.Where(x => CanInclude(x, search)).ToArray();

			return project;
		}
		/// <summary>
		/// Custom search can veto anything; user stories pass otherwise, since their children are
		/// filtered separately. Others need a listed state and, if assigned, any assignee in Users
		/// and any assignment role in Roles, checked independently: assignments (5, Developer) and
		/// (7, QA) with Users {5}, Roles {QA} pass.
		/// </summary>
		private bool CanInclude(UIStatebleEntityBase item, MetricsSearch search)
		{
			if(search.CustomSearch != null && !search.CustomSearch(item))
			{
				return false;
			}

			if(item is UIUserStory)
			{
				return true;
			}
			if(item != null)
			{
				if(!search.States.Any(x => string.Equals(x, item.EntityState.Name)))
				{
					return false;
				}
				var eItem = item as UIEstimatableEntityBase;
				if(eItem != null)
				{
					// Unassigned entities pass without user or role checks.
					if(!eItem.Assignments.Any())
					{
						return true;
					}
					if(!search.Users.Any(x => eItem.Assignments.Any(y => x == y.GeneralUser.Id)))
					{
						return false;
					}
					if(!search.Roles.Any(x => eItem.Assignments.Any(y => string.Equals(x, y.Role.Name, StringComparison.OrdinalIgnoreCase))))
					{
						return false;
					}
				}
			}

			return true;
		}

		#endregion
	}
}
