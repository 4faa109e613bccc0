/*
 * Checks the single rules behind Metrics and the validators on small DataBuilder data sets. These
 * are state classification, which entities a Feature or Iteration project takes, profile cloning,
 * and the effort, time, doneness and defect validators. Most rules exist as one validator in
 * HappyBa.Code.Validators and one in HappyBa.Code.Validation. Several tests run both over the same
 * data and require the same messages in the same order.
 */
using System;
using System.Linq;
using HappyBa.Code.Data;
using HappyBa.Code.Interfaces;
using Xunit;
using Validation = HappyBa.Code.Validation;
using Validators = HappyBa.Code.Validators;

namespace HappyBa.Tests
{
    public class RulesTests
    {
        [Fact]
        public void StateChecksClassifyStates()
        {
            var data = new DataBuilder();
            data.Story(10, "Open");
            foreach (var state in new[] { "Done", "Resolved", "Backlog", "Rework", "QA Failed", "Closed" })
            {
                // The id is taken from the list size before each add, giving tasks 20 to 25 in the
                // order of the states.
                data.Task(data.Data.Tasks.Count + 20, 10, state);
            }
            var metrics = data.Metrics();

            Func<Func<UIStatebleEntityBase, bool>, string> states = check => string.Join(",", metrics.Tasks.Where(check).Select(x => x.EntityState.Name));
            // Join keeps the task order, so each string shows exactly which states a check
            // accepts; Closed matches none of them.
            Assert.Equal("Done,Resolved", states(metrics.IsFinished));
            Assert.Equal("Resolved", states(metrics.IsResolved));
            Assert.Equal("Backlog", states(metrics.IsReadyForDevelopment));
            Assert.Equal("Rework", states(metrics.IsInProgress));
            Assert.Equal("QA Failed", states(metrics.IsFailed));
            Assert.True(metrics.IsUserStory(metrics.UserStories[0]) && metrics.IsTask(metrics.Tasks[0]) && !metrics.IsBug(metrics.Tasks[0]));
        }

        [Theory]
        [InlineData(ProjectType.Feature)]
        [InlineData(ProjectType.Iteration)]
        public void ProjectsTakeTheirEntitiesByType(ProjectType type)
        {
            var data = new DataBuilder(type);
            data.Story(10, "Open");
            // Story 11 loses its release but keeps Feature and Iteration 1, so it still belongs to
            // a Feature or Iteration project.
            data.Story(11, "Open").Release = null;
            var other = data.Story(12, "Open");
            // New objects are assigned because Fill shares one NamedBase across the three links;
            // story 12 now sits in feature and iteration 2.
            other.Feature = other.Iteration = new NamedBase { Id = 2 };
            data.Bug(30, null, "Open");
            // Bug 31 keeps Feature and Iteration 1 from Fill yet is expected outside the project,
            // as its story 12 is; bug 30 has no story and stays.
            data.Bug(31, 12, "Open");

            var project = data.Metrics().Projects.Single();

            Assert.Equal(new[] { 10, 11 }, project.UserStories.Select(x => x.Id));
            Assert.Equal(new[] { 30 }, project.Bugs.Select(x => x.Id));
        }

        [Fact]
        public void ProfileCloneKeepsProjectSettings()
        {
            var profile = new Profile { Key = "main" };
            profile.Projects.Add(new Code.Interfaces.Project { Key = "R1", IsChecked = true, PlannedEndDate = new DateTime(2026, 3, 1), Type = ProjectType.Feature });

            // Clone must carry each project's planned end date, check flag, key and type into the
            // copy.
            var project = ((Profile)profile.Clone()).Projects.Single();

            Assert.Equal(new DateTime(2026, 3, 1), project.PlannedEndDate);
            Assert.True(project.IsChecked && project.Key == "R1" && project.Type == ProjectType.Feature);
        }

        [Fact]
        public void EffortRules()
        {
            var data = new DataBuilder();
            data.Story(10, "In Development");
            // Task 20 is in development with 40 estimated; 21 has spent its full 8 while still in
            // development; 22 is Done with nothing spent; 23 is Done with 4 of 7 spent; 24 is Done
            // with 10 spent on 4; 25 spent exactly its 4 and draws nothing; 26 is Done with 2 of
            // 20 and no developer; 27 is Open with no effort.
            data.Task(20, 10, "In Development", 40, 0, DataBuilder.Ann);
            data.Task(21, 10, "In Development", 8, 8, DataBuilder.Ann);
            data.Task(22, 10, "Done", 8, 0, DataBuilder.Ann);
            data.Task(23, 10, "Done", 7, 4, DataBuilder.Ann);
            data.Task(24, 10, "Done", 4, 10, DataBuilder.Ann);
            data.Task(25, 10, "Done", 4, 4, DataBuilder.Ann);
            data.Task(26, 10, "Done", 20, 2);
            data.Task(27, 10, "Open", 0, 0);

            var results = data.Validate(new Validators.TaskShouldHaveValidEffort());

            Assert.Equal(new[] { "20 Too big effort", "21 more or equal", "22 is zero", "23 much less", "24 is more than", "26 much less" }, Short(results));
            // The first five findings are Ann's; task 26 has no developer.
            Assert.All(results.Take(5), x => Assert.Same(DataBuilder.Ann, x.User));
            // The second implementation gives the same findings except that it does not flag task
            // 23.
            Assert.Equal(new[] { "20 Too big effort", "21 more or equal", "22 is zero", "24 is more than", "26 much less" }, Short(data.Validate(new Validation.TaskShouldHaveValidEffortValidator())));
            // Ignoring Ann Dev removes every finding on her tasks 20 to 25, leaving only
            // unassigned ones.
            Assert.DoesNotContain(data.Validate(new Validators.TaskShouldHaveValidEffort(), null, "Ann Dev"), x => x.Entity.Id < 26);
            // Only task 27 has zero effort, so it is the one unestimated finding.
            Assert.Equal(new[] { 27 }, data.Validate(new Validators.EachTaskShouldBeEstimated()).Select(x => x.Entity.Id));
        }

        [Fact]
        public void TimeRules()
        {
            var carl = new User { Id = 3, FirstName = "Carl", LastName = "Dev" };
            var dan = new User { Id = 4, FirstName = "Dan", LastName = "Dev" };
            // Log times are set relative to the current UTC moment, so the day counts in the
            // messages stay fixed.
            var now = DateTime.UtcNow;
            var data = new DataBuilder();
            data.Story(10, "In Development");
            data.Task(20, 10, "In Development", developer: DataBuilder.Ann);
            data.Task(21, 10, "In Development", developer: carl);
            data.Task(22, 10, "In Development", developer: dan);
            // Ann logs 7h on story 10 three days ago, which yields three messages: time on a
            // story, a last log three days old, and 7h on the previous day.
            data.Log(DataBuilder.Ann, 10, now.AddDays(-3), 7);
            // Dan logs 4h and 4h the day before and 1h today, and draws no message.
            data.Log(dan, 22, now.AddDays(-1), 4);
            data.Log(dan, 22, now.AddDays(-1).AddHours(-1), 4);
            data.Log(dan, 22, now, 1);

            foreach (var validator in new IValidator[] { new Validators.TimeValidation(), new Validation.TimeValidator() })
            {
                var messages = data.Validate(validator).Select(x => x.Message).ToArray();

                // Carl has a task but no time entries at all; Ann's three messages come before
                // his.
                Assert.Equal(4, messages.Length);
                Assert.Equal("Ann Dev have logged time on user stories: '10' ", messages[0]);
                Assert.StartsWith("Ann Dev have logged time 3 day(s) ago", messages[1]);
                Assert.StartsWith("Ann Dev have logged 7h on the previous day", messages[2]);
                Assert.Equal("Carl Dev don't log time at all", messages[3]);
            }
        }

        [Fact]
        public void DonenessRules()
        {
            var data = new DataBuilder();
            // Story 10 is in development with all items finished, and story 14 with its only task
            // Done, so both should be Done. Story 11 is Done with a task in development, 12 is
            // Done with an open impediment, and 15 is Done with an open bug, so none of these
            // should be Done. Story 13 has finished items but an open impediment and is not
            // reported.
            data.Story(10, "In Development");
            data.Task(20, 10, "Done");
            data.Bug(30, 10, "Resolved");
            data.Story(11, "Done");
            data.Task(21, 11, "In Development");
            data.Bug(31, 11, "Done");
            data.Story(12, "Done");
            data.Task(22, 12, "Done");
            data.Bug(32, 12, "Done");
            data.Impediment(40, 12, "Open");
            data.Story(13, "In Development");
            data.Task(23, 13, "Done");
            data.Bug(33, 13, "Done");
            data.Impediment(41, 13, "Open");
            data.Story(14, "In Development");
            data.Task(24, 14, "Done");
            data.Story(15, "Done");
            data.Bug(35, 15, "Open");

            foreach (var validator in new IValidator[] { new Validators.TasksAndBugsRelatedWithStory(), new Validation.IfAllTasksAndBugsAreDoneStoryShouldBeDoneValidator() })
            {
                var messages = data.Validate(validator).Select(x => x.Message).ToArray();

                Assert.Equal(5, messages.Length);
                Assert.StartsWith("UserStory: 10 should be Done", messages[0]);
                Assert.StartsWith("UserStory: 11 shouldn't be Done", messages[1]);
                Assert.StartsWith("UserStory: 12 shouldn't be Done", messages[2]);
                Assert.StartsWith("UserStory: 14 should be Done", messages[3]);
                Assert.StartsWith("UserStory: 15 shouldn't be Done", messages[4]);
            }
        }

        [Fact]
        public void DefectRules()
        {
            var data = new DataBuilder();
            // Story 10 is Open and already has a bug, which is an error. Story 11 has two bugs for
            // one task, which is a warning, and that is its only finding.
            data.Story(10, "Open");
            data.Task(20, 10, "Open");
            data.Bug(30, 10, "Open");
            data.Story(11, "In Development");
            data.Task(21, 11, "Open");
            data.Bug(31, 11, "Open");
            data.Bug(32, 11, "Open");

            foreach (var validator in new IValidator[] { new Validators.DefectsValidation(), new Validation.DefectsValidation() })
            {
                var results = data.Validate(validator);

                Assert.Equal(new[] { "UserStory: 10 Is in dev or not started, but have bugs: 30", "UserStory: 11 Too much bugs: 2, for 1 tasks" }, results.Select(x => x.Message));
                Assert.Equal("Error,Warning", string.Join(",", results.Select(x => x.Type)));
            }
        }

        private static string[] Short(System.Collections.Generic.IEnumerable<ValidationResult> results)
        {
            // Each message is cut to the first word after its first colon, the entity id, plus the
            // first of these marks it contains; a finding on task 23 becomes 23 much less.
            var marks = new[] { "Too big effort", "more or equal", "is zero", "much less", "is more than" };
            return results.Select(x => x.Message.Split(':')[1].Trim().Split(' ')[0] + " " + marks.First(x.Message.Contains)).ToArray();
        }
    }
}
