/*
 * Holds the flat lists of items read from the server or the cache, and answers the lookups the UI
 * wrappers use to rebuild the hierarchy. Every relation is matched by id. Assignments, impediments
 * and comments match on their parent item's id, and bugs and tasks on their user story. User
 * stories and project-level bugs match on the project's release, feature or iteration.
 */
using System.Collections.Generic;
using System.Linq;
using HappyBa.Code.Interfaces;

namespace HappyBa.Code.Data
{
    class ReceivedData
    {
        public IList<Project> Projects { get; set; }
        public IList<Role> Roles { get; set; }
        public IList<EntityType> EntityTypes { get; set; }
        public IList<Bug> Bugs { get; set; }
        public IList<UserStory> UserStories { get; set; }
        public IList<Task> Tasks { get; set; }
        public IList<Impediment> Impediments { get; set; }
        public IList<Assignment> Assignments { get; set; }
        public IList<Comment> Comments { get; set; }
        public IList<Time> Times { get; set; }

        /// <summary>
        /// Each list starts as an empty array, so a fresh or failed load answers every lookup with
        /// nothing; arrays are fixed size, so lists are replaced, not added to.
        /// </summary>
        public ReceivedData()
        {
            Projects = new Project[0];
            Roles = new Role[0];
            EntityTypes = new EntityType[0];
            Bugs = new Bug[0];
            UserStories = new UserStory[0];
            Tasks = new Task[0];
            Impediments = new Impediment[0];
            Assignments = new Assignment[0];
            Comments = new Comment[0];
            Times = new Time[0];
        }

        /// <summary>
        /// Single throws if the id is missing or appears twice; GetRole behaves the same.
        /// </summary>
        public EntityType GetEntityType(int id)
        {
            return EntityTypes.Single(x => x.Id == id);
        }

        public IEnumerable<Assignment> GetAssignments(int id)
        {
            return Assignments.Where(x => x.Assignable.Id == id);
        }

        public Role GetRole(int id)
        {
            return Roles.Single(x => x.Id == id);
        }

        /// <summary>
        /// Bugs with no user story are skipped here and listed by GetProjectBugs instead, so no bug
        /// is listed in both places.
        /// </summary>
        public IEnumerable<Bug> GetUserStoryBugs(int id)
        {
            return Bugs.Where(x => x.UserStory != null && x.UserStory.Id == id);
        }

        public IEnumerable<Task> GetTasks(int id)
        {
            // Each task is expected to carry a UserStory; a null one throws.
            return Tasks.Where(x => x.UserStory.Id == id);
        }

        public IEnumerable<Bug> GetProjectBugs(Project project)
        {
            return Bugs.Where(x => x.UserStory == null && FilterByProject(x, project));
        }

        public IEnumerable<UserStory> GetUserStories(Project project)
        {
            return UserStories.Where(x => FilterByProject(x, project));
        }

        public IEnumerable<Impediment> GetImpediments(int id)
        {
            return Impediments.Where(x => x.Assignable.Id == id);
        }

        public IEnumerable<Comment> GetComments(int id)
        {
            return Comments.Where(x => x.General.Id == id);
        }

        public IEnumerable<Time> GetTimes(int userid)
        {
            return Times.Where(x => x.User.Id == userid);
        }

        /// <summary>
        /// Picks the link to compare from the project type: for a Release project with Id 7 an
        /// entity matches only if its Release.Id is 7, whatever its Feature or Iteration.
        /// </summary>
        private static bool FilterByProject(EstimatableEntityBase entity, Project project)
        {
            var id = project.Id;
            switch (project.Type)
            {
                case ProjectType.Feature:
                    return entity.Feature != null && entity.Feature.Id == id;
                case ProjectType.Release:
                    return entity.Release != null && entity.Release.Id == id;
                case ProjectType.Iteration:
                    return entity.Iteration != null && entity.Iteration.Id == id;
                default:
                    throw new System.ArgumentException("Unknown type: " + project.Type);
            }
        }
    }
}
