/*
 * Defines the items as read from the REST API and kept in the cache, and the UI wrappers built
 * from them. Each wrapper constructor copies the raw fields, then asks ReceivedData for related
 * items by id and wraps those in turn. Building one UIProject therefore builds its project-level
 * bugs and its user stories. Each story builds its bugs and tasks, each estimatable item its
 * assignments and impediments, and each stateful item its comments. Users, states and priorities
 * are passed through as the same references.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace HappyBa.Code.Data
{
    internal class Base
    {
        public int Id { get; set; }

        public override string ToString()
        {
            // Invariant culture gives the same id text on every locale, for example "42".
            return Id.ToString(CultureInfo.InvariantCulture);
        }
    }

    internal class NamedBase : Base
    {
        public string Name { get; set; }

        public override string ToString()
        {
            // A null Name makes this text null as well.
            return Name;
        }
    }

    internal class UIEntityBase : NamedBase
    {
        public string Description { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public DateTime? ModifyDate { get; set; }
        public DateTime? LastCommentDate { get; set; }
        public EntityType EntityType { get; set; }
        public User Owner { get; set; }
        public IList<CustomField> CustomFields { get; set; }

        public override string ToString()
        {
            // EntityType prints as its Name, so a bug with Id 42 named "Login fails" reads "Bug:
            // 42: Login fails".
            return EntityType + ": " + Id + ": " + Name;
        }

        public UIEntityBase(EntityBase entity, ReceivedData data)
        {
            Description = entity.Description;
            EndDate = entity.EndDate;
            Id = entity.Id;
            LastCommentDate = entity.LastCommentDate;
            ModifyDate = entity.ModifyDate;
            Name = entity.Name;
            StartDate = entity.StartDate;
            // The type is looked up by id in ReceivedData.EntityTypes, so the wrapper holds the
            // instance from that list, and building throws if that id is missing or repeated.
            EntityType = data.GetEntityType(entity.EntityType.Id);
            Owner = entity.Owner;
            // A null list becomes empty and a present one is copied, so the wrapper does not hold
            // the raw list.
            CustomFields = (entity.CustomFields ?? new List<CustomField>()).ToList();
        }
    }

    internal class UIStatebleEntityBase : UIEntityBase
    {
        public EntityState EntityState { get; set; }
        public IList<UIComment> Comments { get; set; }

        public UIStatebleEntityBase(StatebleEntityBase entity, ReceivedData data) : base(entity, data)
        {
            EntityState = entity.EntityState;
            // A comment belongs to this item when its General.Id equals this Id.
            Comments = data.GetComments(entity.Id)
                .Select(x => new UIComment(x, data))
                .ToArray();
        }
    }

    internal class UIAssignment : Base
    {
        public Role Role { get; set; }
        public User GeneralUser { get; set; }

        public UIAssignment(Assignment entity, ReceivedData data)
        {
            // The role is resolved from ReceivedData.Roles, which gives the entry whose Name
            // ToString prints; an unknown or repeated role id throws.
            Role = data.GetRole(entity.Role.Id);
            GeneralUser = entity.GeneralUser;
        }

        public override string ToString()
        {
            // A user with FirstName "A", LastName "B" and the role "Developer" gives "A B
            // Developer".
            return GeneralUser + " " + Role.Name;
        }
    }

    internal class UIEstimatableEntityBase : UIStatebleEntityBase
    {
        public decimal Effort { get; set; }
        public decimal EffortCompleted { get; set; }
        public decimal EffortToDo { get; set; }
        public decimal TimeSpent { get; set; }
        public decimal TimeRemain { get; set; }
        public DateTime? PlannedStartDate { get; set; }
        public DateTime? PlannedEndDate { get; set; }
        public Priority Priority { get; set; }
        public IList<UIAssignment> Assignments { get; set; }
        public IList<UIImpediment> Impediments { get; set; }

        public UIEstimatableEntityBase(EstimatableEntityBase entity, ReceivedData data) : base(entity, data)
        {
            Effort = entity.Effort;
            EffortCompleted = entity.EffortCompleted;
            EffortToDo = entity.EffortToDo;
            TimeSpent = entity.TimeSpent;
            TimeRemain = entity.TimeRemain;
            PlannedStartDate = entity.PlannedStartDate;
            PlannedEndDate = entity.PlannedEndDate;
            Priority = entity.Priority;
            EntityState = entity.EntityState;

            // Assignments and impediments both match when Assignable.Id equals this item's Id.
            Assignments = data.GetAssignments(entity.Id)
                .Select(x => new UIAssignment(x, data))
                .ToArray();

            Impediments = data.GetImpediments(entity.Id)
                .Select(x => new UIImpediment(x, data))
                .ToArray();
        }
    }

    internal class UIUserStory : UIEstimatableEntityBase
    {
        public IList<UIBug> Bugs { get; set; }
        public IList<UITask> Tasks { get; set; }

        /// <summary>
        /// Only bugs under this story are built here; bugs without a story are built on UIProject
        /// instead.
        /// </summary>
        public UIUserStory(UserStory entity, ReceivedData data) : base(entity, data)
        {
            Bugs = data.GetUserStoryBugs(entity.Id)
                .Select(x => new UIBug(x, data))
                .ToArray();

            Tasks = data.GetTasks(entity.Id)
                .Select(x => new UITask(x, data))
                .ToArray();
        }
    }

    internal class UIProject : UIEntityBase
    {
        public IList<UIBug> Bugs { get; set; }
        public IList<UIUserStory> UserStories { get; set; }

        public UIProject(Project entity, ReceivedData data) : base(entity, data)
        {
            // Only bugs with no user story are listed at project level, filtered by the release,
            // feature or iteration that Project.Type selects.
            Bugs = data.GetProjectBugs(entity)
                .Select(x => new UIBug(x, data))
                .ToArray();

            // Each story built here builds its own bugs, tasks, assignments, impediments and
            // comments, so most of the tree comes from this line.
            UserStories = data.GetUserStories(entity)
                .Select(x => new UIUserStory(x, data))
                .ToArray();
        }
    }

    internal class UIComment : Base
    {
        public string Description { get; set; }
        public User Owner { get; set; }
        public DateTime CreateDate { get; set; }

        public UIComment(Comment entity, ReceivedData data)
        {
            Description = entity.Description;
            Owner = entity.Owner;
            CreateDate = entity.CreateDate;
        }
    }
}

namespace HappyBa.Code.Data
{
    /// <summary>
    /// Target Process REST API v1 objects, read from the server and written to cache.json with
    /// ServiceStack.Text.
    /// </summary>
    internal class EntityBase : NamedBase
    {
        public string Description { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public DateTime? ModifyDate { get; set; }
        public DateTime? LastCommentDate { get; set; }
        public EntityType EntityType { get; set; }
        public User Owner { get; set; }
        /// <summary>
        /// The wrapper copies this list, and a null value becomes an empty list there.
        /// </summary>
        public List<CustomField> CustomFields { get; set; }
    }

    internal class StatebleEntityBase : EntityBase
    {
        public EntityState EntityState { get; set; }
    }

    internal class EstimatableEntityBase : StatebleEntityBase
    {
        public decimal Effort { get; set; }
        public decimal EffortCompleted { get; set; }
        public decimal EffortToDo { get; set; }
        public decimal TimeSpent { get; set; }
        public decimal TimeRemain { get; set; }
        public DateTime? PlannedStartDate { get; set; }
        public DateTime? PlannedEndDate { get; set; }
        public Priority Priority { get; set; }
        /// <summary>
        /// These links are what ReceivedData.FilterByProject compares with a project's Id, and each
        /// may be null.
        /// </summary>
        public NamedBase Release { get; set; }
        public NamedBase Feature { get; set; }
        public NamedBase Iteration { get; set; }
    }

    /// <summary>
    /// A release, feature or iteration; Type tells which, and is set by the receiver.
    /// </summary>
    internal class Project : EntityBase
    {
        public Interfaces.ProjectType Type { get; set; }
    }

    internal class UserStory : EstimatableEntityBase
    {
    }

    internal class Bug : EstimatableEntityBase
    {
        /// <summary>
        /// Null when the bug is not under a user story; such bugs are listed on the project.
        /// </summary>
        public NamedBase UserStory { get; set; }
    }

    internal class Task : EstimatableEntityBase
    {
        public NamedBase UserStory { get; set; }
    }

    internal class Impediment : StatebleEntityBase
    {
        /// <summary>
        /// Points to the item this impediment belongs to.
        /// </summary>
        public NamedBase Assignable { get; set; }
    }

    internal class Assignment : Base
    {
        public NamedBase Assignable { get; set; }
        public Role Role { get; set; }
        public User GeneralUser { get; set; }
    }

    internal class Comment : Base
    {
        /// <summary>
        /// Points to the item the comment is on.
        /// </summary>
        public NamedBase General { get; set; }
        public string Description { get; set; }
        public User Owner { get; set; }
        public DateTime CreateDate { get; set; }
    }

    internal class Time : Base
    {
        public User User { get; set; }
        /// <summary>
        /// ReceivedData.GetTimes selects these entries by User.Id.
        /// </summary>
        public NamedBase Assignable { get; set; }
        public DateTime Date { get; set; }
        public decimal Spent { get; set; }
    }

    internal class User : Base
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }

        public override string ToString()
        {
            // The ignore list and the report match users on this text.
            return FirstName + " " + LastName;
        }
    }

    /// <summary>
    /// Role, EntityType, EntityState and Priority add nothing to NamedBase, so each prints as its
    /// Name.
    /// </summary>
    internal class Role : NamedBase
    {
    }

    internal class EntityType : NamedBase
    {
    }

    internal class EntityState : NamedBase
    {
    }

    internal class Priority : NamedBase
    {
    }
}
