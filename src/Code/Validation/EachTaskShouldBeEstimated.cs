/*
 * Holds two validators over context.Metrics. One reports tasks whose Effort is below 1, and the
 * other reports user stories with no assignment in the BA role. Each yields one Error result per
 * offending entity, produced lazily as the sequence is enumerated.
 */
using System.Collections.Generic;
using System.Linq;
using HappyBa.Code.Data;
using HappyBa.Code.Interfaces;


namespace HappyBa.Code.Validation
{
    internal class EachTaskShouldBeEstimated : IValidator
    {
        #region Implementation of IValidator

        public IEnumerable<ValidationResult> Validate(ValidationContext context)
        {
            foreach (var entity in context.Metrics.Tasks)
            {
                // Only the first developer assignment is used, so later developer assignees have
                // no effect on the ignore check.
                var dev = entity.Assignments.FirstOrDefault(x => context.Metrics.IsDeveloper(x.GeneralUser));

                // A task with no developer assigned is reported whatever the ignore list holds.
                if (entity.Effort < 1 && (dev == null || !context.IgnoreEmployees.Contains(dev.GeneralUser.ToString())))
                {
                    yield return new ValidationResult(string.Format("{0}: {1} should have effort, state: {2} {3}", entity.EntityType.Name, entity.Id, entity.EntityState, GetDevInfo(dev)), ValidationResultType.Error);
                }
            }
        }

        private string GetDevInfo(UIAssignment devAssign)
        {
            if (devAssign == null) { return string.Empty; }

            return ", developer: " + devAssign.GeneralUser;
        }

        #endregion
    }

    internal class EachUserStoryShouldHaveBaValidator : IValidator
    {
        #region Implementation of IValidator

        public IEnumerable<ValidationResult> Validate(ValidationContext context)
        {
            foreach (var entity in context.Metrics.UserStories)
            {
                // string.Equals here is ordinal and case-sensitive, so the role name must match
                // Constants.BARole exactly.
                if (!entity.Assignments.Any(x => string.Equals(x.Role.Name, Constants.BARole)))
                {
                    yield return new ValidationResult(string.Format("{0}: {1} should have assigned BA", entity.EntityType.Name, entity.Id), ValidationResultType.Error);
                }
            }
        }

        #endregion
    }
}
