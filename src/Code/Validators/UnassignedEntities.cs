/*
 * Yields an error for each user story and then for each bug in the raw metrics data whose Release
 * is null, with all user stories coming before any bug. The message uses the entity's own string
 * form, and the result holds a UIEntityBase built from that entity and the full metrics data.
 */
using System.Collections.Generic;
using System.Linq;

using HappyBa.Code.Data;
using HappyBa.Code.Interfaces;

namespace HappyBa.Code.Validators
{
    class UnassignedEntities : IValidator
    {
        #region Public Methods and Operators

        public IEnumerable<ValidationResult> Validate(ValidationContext context)
        {
            var unassignedUserStories = context.Metrics.Data.UserStories.Where(x => x.Release == null);
            foreach (var userStory in unassignedUserStories)
            {
                yield return
                    new ValidationResult(
                        string.Format("'{0}': is not assigned for any release", userStory), 
                        ValidationResultType.Error) {Entity = new UIEntityBase(userStory, context.Metrics.Data)};
            }

            var unassignedBugs = context.Metrics.Data.Bugs.Where(x => x.Release == null);
            foreach (var bug in unassignedBugs)
            {
                yield return
                    new ValidationResult(
                        string.Format("'{0}': is not assigned for any release", bug), 
                        ValidationResultType.Error) {Entity = new UIEntityBase(bug, context.Metrics.Data)};
            }
        }

        #endregion
    }
}
