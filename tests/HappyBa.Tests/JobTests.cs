/*
 * Exercises the parts built on Metrics: ValidationFacade over every IValidator found in the
 * assembly, StatisticsFacade with DevelopersTasksStatistics, MetricsSearch filtering and the
 * UserTasks tree node. Each test builds data with DataBuilder and wraps it in Metrics, optionally
 * through a search made by Filter. It then checks the messages, entities and users the facades
 * return.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using HappyBa.Code;
using HappyBa.Code.Data;
using HappyBa.Code.Interfaces;
using HappyBa.Code.Statistics;
using HappyBa.Pages;
using Mnk.Library.Common.UI.Model;
using Xunit;

namespace HappyBa.Tests
{
    public class JobTests
    {
        [Fact]
        public void ValidationRunsEveryValidatorAndTagsResults()
        {
            var data = new DataBuilder();
            // Story 10 gets Bob as analyst, while story 11 has neither an analyst nor tasks, so
            // only story 11 should draw the missing-BA and no-tasks findings.
            data.Story(10, "In Development");
            data.Assign(10, DataBuilder.Bob, DataBuilder.Analyst);
            // Three in-development tasks for Ann exceed the limit of 2 the message names.
            data.Task(20, 10, "In Development", developer: DataBuilder.Ann);
            data.Task(21, 10, "In Development", developer: DataBuilder.Ann);
            data.Task(22, 10, "In Development", developer: DataBuilder.Ann);
            data.Story(11, "Open");

            var facade = new ValidationFacade(Validators());
            var results = facade.Validate(new ValidationContext { Metrics = data.Metrics(), IgnoreEmployees = new string[0] });

            var overloaded = results.Single(x => x.ValidatorName == "DevShouldHaveValidInDevTasks");
            Assert.Equal("Developer Ann Dev have more than 2 tasks or bugs in development: 20, 21, 22", overloaded.Message);
            Assert.Same(DataBuilder.Ann, overloaded.User);
            // Two validators report the same overload rule and must agree word for word.
            Assert.Equal(overloaded.Message, results.Single(x => x.ValidatorName == "DeveloperShouldHaveValidInDevTasksCountValidator").Message);
            var noTasks = results.Where(x => x.ValidatorName == "EachStoryShouldHaveTasks").ToArray();
            // Two results share this validator name, both warnings, and at least one carries story
            // 11 as its entity.
            Assert.Equal(2, noTasks.Length);
            Assert.All(noTasks, x => Assert.Equal(ValidationResultType.Warning, x.Type));
            Assert.Contains(noTasks, x => x.Entity != null && x.Entity.Id == 11);
            Assert.Equal(2, results.Count(x => x.Message == "UserStory: 11 should have assigned BA"));
        }

        [Fact]
        public void ValidationReportsWhenAnAssigneeIsNotInTheSearch()
        {
            var data = new DataBuilder();
            data.Story(10, "In Development");
            // The fourth argument sets effort 0, so task 20 is unestimated.
            data.Task(20, 10, "In Development", 0, developer: DataBuilder.Ann);
            data.Assign(20, DataBuilder.Bob, DataBuilder.Analyst);
            // The search checks only the Business Analyst role, the In Development state and Bob,
            // so Ann, the task's developer, lies outside it.
            var search = new MetricsSearch(Filter(new[] { "Business Analyst" }, new[] { "In Development" }, DataBuilder.Bob));

            var results = new ValidationFacade(Validators()).Validate(new ValidationContext { Metrics = data.Metrics(search), IgnoreEmployees = new string[0] });

            var unestimated = results.Where(x => x.ValidatorName == "EachTaskShouldBeEstimated").ToArray();
            Assert.Equal(2, unestimated.Length);
            // The finding for task 20 must carry no user, as its developer is not among the
            // searched users.
            Assert.Contains(unestimated, x => x.Entity != null && x.Entity.Id == 20 && x.User == null);
        }

        [Fact]
        public void StatisticsCountDoneWorkOfDevelopers()
        {
            var data = new DataBuilder();
            data.Story(10, "In Development");
            data.Assign(10, DataBuilder.Bob, DataBuilder.Analyst);
            // Only the Done task enters the average: 12 spent over 10 estimated gives 120%. Task
            // 21 is still in development, and the Resolved bug counts as one fixed bug without
            // touching the percentage.
            data.Task(20, 10, "Done", 10, 12, DataBuilder.Ann);
            data.Task(21, 10, "In Development", 10, 1, DataBuilder.Ann);
            data.Bug(30, 10, "Resolved", 0, 3, DataBuilder.Ann);

            var lines = new StatisticsFacade(new IStatisticsCalculator[] { new DevelopersTasksStatistics() }).Calculate(data.Metrics()).ToArray();

            Assert.Equal(new[] { "Ann Dev: Tasks done: 1, Bugs fixed: 1 , Average task execution time: 120%" }, lines);
        }

        [Fact]
        public void SearchKeepsCheckedStatesUsersAndRoles()
        {
            var data = new DataBuilder();
            data.Story(10, "Done");
            data.Task(20, 10, "In Development", developer: DataBuilder.Ann);
            data.Task(21, 10, "Done", developer: DataBuilder.Ann);
            data.Task(22, 10, "In Development", developer: DataBuilder.Bob);
            data.Task(23, 10, "In Development", developer: DataBuilder.Ann);
            data.Task(24, 10, "In Development");
            data.Bug(30, 10, "In Development", developer: DataBuilder.Ann);
            data.Impediment(40, 10, "Open");
            // Filter checks the Developer role, the In Development and Resolved states, and only
            // Ann; the extra predicate also drops task 23.
            var search = new MetricsSearch(Filter(new[] { "Developer" }, new[] { "In Development", "Resolved" }, DataBuilder.Ann), x => x.Id != 23);

            var metrics = data.Metrics(search);

            // Story 10 stays although Done is unchecked.
            Assert.Equal(new[] { 10 }, metrics.UserStories.Select(x => x.Id));
            // Task 21 is Done, 22 is Bob's and 23 is cut by the predicate; unassigned task 24
            // passes the user filter.
            Assert.Equal(new[] { 20, 24 }, metrics.Tasks.Select(x => x.Id));
            Assert.Equal(new[] { 30 }, metrics.Bugs.Select(x => x.Id));
            Assert.Empty(metrics.Impediments);
            Assert.Equal(new[] { DataBuilder.Ann }, metrics.Users);
            Assert.Equal(new[] { "Developer" }, metrics.Roles);
            // States reflects the data, not the checked filter: unchecked Done is present and
            // checked Resolved is absent.
            Assert.Equal(new[] { "Done", "In Development" }, metrics.States);
        }

        [Fact]
        public void TasksInProgressListItemsInDevelopmentUnderTheDeveloper()
        {
            var data = new DataBuilder();
            data.Story(10, "In Development");
            data.Task(20, 10, "In Development", developer: DataBuilder.Ann);
            data.Task(21, 10, "Done", developer: DataBuilder.Ann);
            data.Bug(30, 10, "Rework", developer: DataBuilder.Ann);
            var metrics = data.Metrics();

            // Bugs come first in the concatenation, which is why the bug precedes the task among
            // the children; Done task 21 is not in progress.
            var inProgress = metrics.Bugs.Cast<UIEstimatableEntityBase>().Concat(metrics.Tasks).Where(metrics.IsInProgress).ToArray();
            var developer = metrics.Users.Single(metrics.IsDeveloper);
            var node = new UserTasks
            {
                Entity = developer,
                Items = inProgress.Where(i => i.Assignments.Any(a => a.GeneralUser.Id == developer.Id)).Cast<UIStatebleEntityBase>().ToArray()
            };

            Assert.Equal("Ann Dev", node.ToString());
            // Children print as type, id and the E-prefixed name Fill gives.
            Assert.Equal(new[] { "Bug:30 E30", "Task:20 E20" }, node.Children.Select(x => x.ToString()));
        }

        /// <summary>
        /// Creates one instance of every type implementing IValidator through its parameterless
        /// constructor.
        /// </summary>
        internal static IList<IValidator> Validators()
        {
            // Under Mono the pages of HappyBa.exe can't load, so the loadable types are taken.
            Type[] types;
            try
            {
                types = typeof(IValidator).Assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                // Types that failed to load come back as null in e.Types and are skipped.
                types = e.Types.Where(x => x != null).ToArray();
            }
            var validators = types.Where(x => x.GetInterfaces().Contains(typeof(IValidator))).Select(x => (IValidator)Activator.CreateInstance(x)).ToList();
            // The count pins how many validators exist, so adding or removing one means updating
            // it.
            Assert.Equal(22, validators.Count);
            return validators;
        }

        /// <summary>
        /// Every role, state and both DataBuilder users are listed, with only those passed in
        /// checked, so unchecked entries are present rather than missing. Users are keyed by
        /// ToString, such as Ann Dev, with the id as value, and are matched against DataBuilder's
        /// static instances.
        /// </summary>
        internal static Search Filter(string[] roles, string[] states, params User[] users)
        {
            var search = new Profile().Search;
            foreach (var role in new[] { "Developer", "Business Analyst" })
            {
                search.Roles.Add(new CheckableData { Key = role, IsChecked = roles.Contains(role) });
            }
            foreach (var state in new[] { "Open", "In Development", "Done", "Resolved" })
            {
                search.States.Add(new CheckableData { Key = state, IsChecked = states.Contains(state) });
            }
            foreach (var user in new[] { DataBuilder.Ann, DataBuilder.Bob })
            {
                search.Users.Add(new CheckableData<int> { Key = user.ToString(), Value = user.Id, IsChecked = users.Contains(user) });
            }
            return search;
        }
    }
}
