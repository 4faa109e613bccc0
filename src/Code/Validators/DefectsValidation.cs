/*
 * Goes through each user story in the metrics and lazily yields an error when a story has bugs
 * while it is ready for development but not in progress, and a warning when it has more bugs than
 * tasks. The two checks are independent, so one story can yield both results.
 */
using System.Collections.Generic;
using System.Linq;

using HappyBa.Code.Interfaces;

namespace HappyBa.Code.Validators
{
    class DefectsValidation : IValidator
    {
        #region Public Methods and Operators

        public IEnumerable<ValidationResult> Validate(ValidationContext context)
        {
            foreach (var userStory in context.Metrics.UserStories)
            {
                if (userStory.Bugs.Any() && context.Metrics.IsReadyForDevelopment(userStory) && !context.Metrics.IsInProgress(userStory))
                {
                    yield return
                        new ValidationResult(
                            string.Format("{0}: {1} Is in dev or not started, but have bugs: {2}", userStory.EntityType.Name, userStory.Id, string.Join(", ", userStory.Bugs.Select(x => x.Id))),
                            ValidationResultType.Error) { Entity = userStory };
                }

                // The comparison is strict: 3 bugs against 3 tasks passes, 4 against 3 warns, and
                // a story with no tasks warns as soon as it has one bug.
                if (userStory.Bugs.Count > userStory.Tasks.Count)
                {
                    yield return
                        new ValidationResult(
                            string.Format("{0}: {1} Too much bugs: {2}, for {3} tasks", userStory.EntityType.Name, userStory.Id, userStory.Bugs.Count, userStory.Tasks.Count),
                            ValidationResultType.Warning) { Entity = userStory };
                }

            }
        }

        #endregion
    }
}
