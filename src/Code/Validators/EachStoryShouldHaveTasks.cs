/*
 * Raises a Warning, not an Error, for each user story whose task list is empty; results are
 * yielded lazily as the caller enumerates them.
 */
using System.Collections.Generic;
using System.Linq;
using HappyBa.Code.Interfaces;

namespace HappyBa.Code.Validators
{
    internal class EachStoryShouldHaveTasks : IValidator
    {
        public IEnumerable<ValidationResult> Validate(ValidationContext context)
        {
            foreach (var story in context.Metrics.UserStories)
            {
                if (!story.Tasks.Any())
                {
                    yield return new ValidationResult(string.Format("{0}: {1} should have tasks", story.EntityType.Name, story.Id), ValidationResultType.Warning) { Entity = story };
                }
            }
        }
    }
}
