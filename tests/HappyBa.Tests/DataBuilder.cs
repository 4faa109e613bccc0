/*
 * Builds an in-memory ReceivedData for one project R1, so tests can run Metrics, validators and
 * statistics without a server. The constructor hands its private lists to ReceivedData by
 * reference. Every Story, Task, Bug, Impediment, Assign and Log call made afterwards therefore
 * shows up in Data. Each Metrics or Validate call builds a new Metrics over the data as it stands,
 * so they belong after the data is complete.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using HappyBa.Code.Data;
using HappyBa.Code.Interfaces;
using Project = HappyBa.Code.Data.Project;
using Task = HappyBa.Code.Data.Task;

namespace HappyBa.Tests
{
    /// <summary>
    /// Builds the ReceivedData of one release in the shapes the receiver gives.
    /// </summary>
    internal class DataBuilder
    {
        /// <summary>
        /// Tests compare results to these instances with Assert.Same and Contains, so they must
        /// stay single shared objects.
        /// </summary>
        public static readonly User Ann = new User { Id = 1, FirstName = "Ann", LastName = "Dev" };
        public static readonly User Bob = new User { Id = 2, FirstName = "Bob", LastName = "Ba" };
        public static readonly Role Developer = new Role { Id = 1, Name = "Developer" };
        public static readonly Role Analyst = new Role { Id = 2, Name = "Business Analyst" };

        private readonly List<UserStory> stories = new List<UserStory>();
        private readonly List<Bug> bugs = new List<Bug>();
        private readonly List<Task> tasks = new List<Task>();
        private readonly List<Impediment> impediments = new List<Impediment>();
        private readonly List<Assignment> assignments = new List<Assignment>();
        private readonly List<Time> times = new List<Time>();

        public ReceivedData Data { get; }

        public DataBuilder(ProjectType type = ProjectType.Release)
        {
            // Entity type ids follow this list's order (Release 1, Task 2, UserStory 3, Bug 4,
            // Impediment 5) and match the ids Fill and Impediment pass. Project 1 uses the Release
            // type, while its ProjectType comes from the argument.
            Data = new ReceivedData
            {
                Projects = new List<Project> { new Project { Id = 1, Name = "R1", EntityType = Type(1), Type = type } },
                Roles = new List<Role> { Developer, Analyst },
                EntityTypes = new[] { "Release", "Task", "UserStory", "Bug", "Impediment" }
                    .Select((x, i) => new EntityType { Id = i + 1, Name = x }).ToList(),
                UserStories = stories,
                Bugs = bugs,
                Tasks = tasks,
                Impediments = impediments,
                Assignments = assignments,
                Times = times
            };
        }

        public UserStory Story(int id, string state, int release = 1)
        {
            var story = Fill(new UserStory(), id, 3, state, 0, 0);
            // Fill has already pointed Release, Feature and Iteration at id 1; a release of 0
            // removes only the release link, and Feature and Iteration stay on 1.
            story.Release = release == 0 ? null : new NamedBase { Id = release };
            stories.Add(story);
            return story;
        }

        public Task Task(int id, int story, string state, decimal effort = 4, decimal spent = 0, User developer = null)
        {
            var task = Fill(new Task { UserStory = new NamedBase { Id = story } }, id, 2, state, effort, spent);
            tasks.Add(task);
            // A developer, if given, is assigned with the Developer role; a null developer leaves
            // the task unassigned.
            Assign(id, developer, Developer);
            return task;
        }

        public Bug Bug(int id, int? story, string state, decimal effort = 4, decimal spent = 0, User developer = null)
        {
            var bug = Fill(new Bug(), id, 4, state, effort, spent);
            bug.Release = new NamedBase { Id = 1 };
            // A bug always belongs to release 1; a null story gives a bug linked to no story.
            bug.UserStory = story.HasValue ? new NamedBase { Id = story.Value } : null;
            bugs.Add(bug);
            Assign(id, developer, Developer);
            return bug;
        }

        public Impediment Impediment(int id, int assignable, string state)
        {
            // Impediments do not go through Fill, so they get only id, name, type 5, state and the
            // item they block.
            var impediment = new Impediment { Id = id, Name = "I" + id, EntityType = Type(5), EntityState = new EntityState { Name = state }, Assignable = new NamedBase { Id = assignable } };
            impediments.Add(impediment);
            return impediment;
        }

        public void Assign(int entity, User user, Role role)
        {
            // A null user adds nothing, which is how Task and Bug leave items unassigned.
            if (user != null)
            {
                assignments.Add(new Assignment { Assignable = new NamedBase { Id = entity }, GeneralUser = user, Role = role });
            }
        }

        public void Log(User user, int assignable, DateTime date, decimal spent)
        {
            times.Add(new Time { User = user, Assignable = new NamedBase { Id = assignable }, Date = date, Spent = spent });
        }

        public Metrics Metrics(MetricsSearch search = null)
        {
            return new Metrics(Data, search);
        }

        public IList<ValidationResult> Validate(IValidator validator, MetricsSearch search = null, params string[] ignore)
        {
            // ignore becomes IgnoreEmployees, names in the User.ToString form such as Ann Dev; the
            // results are listed at once so tests can index and count them.
            return validator.Validate(new ValidationContext { Metrics = Metrics(search), IgnoreEmployees = ignore }).ToList();
        }

        private static EntityType Type(int id)
        {
            return new EntityType { Id = id };
        }

        /// <summary>
        /// Gives every estimatable entity the same name pattern E{id}, Normal priority, a Job
        /// custom field J1 and links to id 1, varying only type, state, effort and spent time.
        /// </summary>
        private static T Fill<T>(T entity, int id, int type, string state, decimal effort, decimal spent) where T : EstimatableEntityBase
        {
            entity.Id = id;
            entity.Name = "E" + id;
            entity.EntityType = Type(type);
            entity.EntityState = new EntityState { Name = state };
            entity.Priority = new Priority { Name = "Normal" };
            entity.Effort = effort;
            entity.TimeSpent = spent;
            entity.CustomFields = new List<CustomField> { new CustomField { Name = "Job", Value = "J1" } };
            // One NamedBase instance is shared by all three links, so changing its Id would move
            // all three; tests assign new objects instead.
            entity.Release = entity.Feature = entity.Iteration = new NamedBase { Id = 1 };
            return entity;
        }
    }
}
