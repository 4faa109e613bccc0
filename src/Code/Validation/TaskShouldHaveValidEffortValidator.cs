/*
 * Yields errors and warnings about the effort and spent time of every task and bug whose effort is
 * above zero. For each entity it takes the first assignee the metrics count as a developer and
 * skips the entity if that developer is in the ignore list. It then checks for too much effort.
 * After that it checks spent time one way for unfinished entities and another way for finished
 * ones. Results are produced lazily as the caller enumerates them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using HappyBa.Code.Data;
using HappyBa.Code.Interfaces;

namespace HappyBa.Code.Validation
{
    internal class TaskShouldHaveValidEffortValidator : IValidator
    {
        public IEnumerable<ValidationResult> Validate(ValidationContext context)
        {
            // The cast to the shared base type lets tasks and bugs be joined into one sequence.
            foreach (var entity in context.Metrics.Tasks.Cast<UIEstimatableEntityBase>().Concat(context.Metrics.Bugs).Where(x => x.Effort > 0m))
            {
                var assignment = entity.Assignments.FirstOrDefault(x => context.Metrics.IsDeveloper(x.GeneralUser));

                if (assignment != null && context.IgnoreEmployees.Contains(assignment.GeneralUser.ToString()))
                {
                    continue;
                }

                // With no developer assignment, an empty user is shown in the messages.
                var user = assignment == null ? new User() : assignment.GeneralUser;

                // This error does not stop the later checks, so one entity can yield several
                // results.
                if (entity.Effort > 30m)
                {
                    yield return new ValidationResult(String.Format("{0}: {1} ({2}). Too big effort: {3}, developer: {4}", entity.EntityType, entity.Id, entity.EntityState, entity.Effort, user), ValidationResultType.Error);
                }

                // An unfinished entity gets only this check, for example effort 8 and spent 8 is
                // an error.
                if (!context.Metrics.IsFinished(entity))
                {
                    if (entity.TimeSpent >= entity.Effort)
                    {
                        yield return new ValidationResult(String.Format("{0}: {1} ({2}). Spent time {3} is more or equal effort {4}, developer: {5}", entity.EntityType, entity.Id, entity.EntityState, entity.TimeSpent, entity.Effort, user), ValidationResultType.Error);
                    }

                    continue;
                }

                if (entity.TimeSpent == 0m)
                {
                    yield return new ValidationResult(String.Format("{0}: {1} ({2}). Spent time {3} is zero, developer: {4}", entity.EntityType, entity.Id, entity.EntityState, entity.TimeSpent, user), ValidationResultType.Warning);

                    // Skipping here keeps the zero case from also raising the low-time warning
                    // below.
                    continue;
                }

                // For example, effort 10 and spent 1 warns, since 1 is below 1.5.
                if (entity.TimeSpent < 0.15m * entity.Effort)
                {
                    yield return new ValidationResult(String.Format("{0}: {1} ({2}). Spent time {3} is much less than effort {4}, developer: {5}", entity.EntityType, entity.Id, entity.EntityState, entity.TimeSpent, entity.Effort, user), ValidationResultType.Warning);
                }

                // This fires when spent time is more than twice the effort: effort 4 with spent 9
                // warns (4.5 > 4), but spent 8 does not.
                if (0.50m * entity.TimeSpent > entity.Effort)
                {
                    yield return new ValidationResult(String.Format("{0}: {1} ({2}). Spent time {3} is more than effort {4}, developer: {5}", entity.EntityType, entity.Id, entity.EntityState, entity.TimeSpent, entity.Effort, user), ValidationResultType.Warning);
                }
            }
        }
    }
}
