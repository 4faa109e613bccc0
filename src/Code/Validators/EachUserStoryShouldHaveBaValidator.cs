/*
 * Yields an error for each user story that has no assignment whose role name equals
 * Constants.BARole, attaching the story to the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using HappyBa.Code.Interfaces;

namespace HappyBa.Code.Validators
{
    internal class EachUserStoryShouldHaveBaValidator : IValidator
    {
        public IEnumerable<ValidationResult> Validate(ValidationContext context)
        {
            foreach (var story in context.Metrics.UserStories)
            {
                // String.Equals compares ordinally and case-sensitively, and a story with no
                // assignments fails.
                if (!story.Assignments.Any(x => String.Equals(x.Role.Name, Constants.BARole)))
                {
                    yield return new ValidationResult(
                        String.Format(
                            "{0}: {1} should have assigned BA", story.EntityType.Name, story.Id), ValidationResultType.Error) {Entity = story};
                }
            }
        }
    }
}
