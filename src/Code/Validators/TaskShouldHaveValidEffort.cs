/*
 * Checks the estimate of each task and bug with positive effort against its spent time, and yields
 * errors or warnings that carry the entity and its first developer assignee. Entities whose
 * developer is in the ignore list are skipped. An effort above 30 is reported whatever else
 * applies. An unfinished entity is then checked only for spent time reaching its effort. A
 * finished entity runs through a chain of checks where each match ends that entity: zero spent
 * time, spent time well below effort, and spent time well above effort.
 */
namespace HappyBa.Code.Validators
{
    using System.Collections.Generic;
    using System.Linq;

    using HappyBa.Code.Data;
    using HappyBa.Code.Interfaces;

    using IValidator = HappyBa.Code.Interfaces.IValidator;

    /// <summary>
    /// The task should have valid effort.
    /// </summary>
    internal class TaskShouldHaveValidEffort : IValidator
    {
        /// <summary>
        ///     The validate.
        /// </summary>
        /// <param name="context">
        ///     The context.
        /// </param>
        /// <returns>
        ///     The <see cref="IEnumerable" />.
        /// </returns>
        public IEnumerable<ValidationResult> Validate(ValidationContext context)
        {
            // Tasks are cast to the shared base so bugs can be appended. Entities with zero or
            // negative effort are dropped, so none of the checks below run against a zero
            // estimate.
            var entities = from x in context.Metrics.Tasks.Cast<UIEstimatableEntityBase>().Concat(context.Metrics.Bugs)
                           where x.Effort > 0
                           select x;
            foreach (UIEstimatableEntityBase entity in entities)
            {
                // Only the first assignment whose user the metrics class as a developer counts.
                // Any other assignees are ignored.
                UIAssignment assignment = entity.Assignments.FirstOrDefault(x => context.Metrics.IsDeveloper(x.GeneralUser));
                // The ignore list is matched against the user's ToString text, so it must hold
                // names in exactly that form. Unassigned entities are never skipped.
                if (assignment != null && context.IgnoreEmployees.Contains(assignment.GeneralUser.ToString()))
                {
                    continue;
                }

                // With no developer assigned, a new empty User is used, so the message and the
                // User property are not null.
                User developer = assignment == null ? new User() : assignment.GeneralUser;
                // There is no continue after this check, so an oversized estimate can be reported
                // together with one later result for the same entity.
                if (entity.Effort > 30)
                {
                    yield return
                        new ValidationResult(
                            string.Format(
                                "{0}: {1} ({2}). Too big effort: {3}, developer: {4}", 
                                entity.EntityType, 
                                entity.Id, 
                                entity.EntityState, 
                                entity.Effort, 
                                developer), ValidationResultType.Error)
                                { Entity = entity, User = developer };
                }

                if (!context.Metrics.IsFinished(entity))
                {
                    // For unfinished work, spent time reaching the estimate is an error. With
                    // effort 8, spending 8 is reported and spending 7 is not.
                    if (entity.TimeSpent >= entity.Effort)
                    {
                        yield return
                            new ValidationResult(
                                string.Format(
                                    "{0}: {1} ({2}). Spent time {3} is more or equal effort {4}, developer: {5}", 
                                    entity.EntityType, 
                                    entity.Id, 
                                    entity.EntityState, 
                                    entity.TimeSpent, 
                                    entity.Effort, 
                                    developer), 
                                ValidationResultType.Error) { Entity = entity, User = developer };
                    }

                    // Unfinished entities skip the zero and ratio checks below, so those apply
                    // only once the entity is finished.
                    continue;
                }

                if (entity.TimeSpent == 0)
                {
                    yield return
                        new ValidationResult(
                            string.Format(
                                "{0}: {1} ({2}). Spent time {3} is zero, developer: {4}", 
                                entity.EntityType, 
                                entity.Id, 
                                entity.EntityState, 
                                entity.TimeSpent, 
                                developer), 
                            ValidationResultType.Warning) { Entity = entity, User = developer };
                    continue;
                }
            
                // Warns when the estimate is more than one and a half times the spent time. With
                // effort 10, spending 6 gives 9 < 10, a warning; spending 7 gives 10.5, no
                // warning.
                if ((1.5M * entity.TimeSpent) < entity.Effort)
                {
                    yield return
                        new ValidationResult(
                            string.Format(
                                "{0}: {1} ({2}). Spent time {3} is much less than effort {4}, developer: {5}", 
                                entity.EntityType, 
                                entity.Id, 
                                entity.EntityState, 
                                entity.TimeSpent, 
                                entity.Effort, 
                                developer), 
                            ValidationResultType.Warning) { Entity = entity, User = developer };
                    continue;
                }

                // Warns when spent time is more than double the estimate. With effort 4, spending
                // 9 gives 4.5 > 4, a warning; spending 8 gives 4, no warning.
                if ((0.5M * entity.TimeSpent) > entity.Effort)
                {
                    yield return
                        new ValidationResult(
                            string.Format(
                                "{0}: {1} ({2}). Spent time {3} is more than effort {4}, developer: {5}", 
                                entity.EntityType, 
                                entity.Id, 
                                entity.EntityState, 
                                entity.TimeSpent, 
                                entity.Effort, 
                                developer), 
                            ValidationResultType.Warning) { Entity = entity, User = developer };
                }
            }
        }
    }
}
