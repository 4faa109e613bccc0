namespace HappyBa.Code.Validation
{
    using System.Collections.Generic;
    using System.Linq;

    using HappyBa.Code.Interfaces;

    /// <summary>
    /// <see cref="IValidator"/> implementation: Look for user stories and bugs not assigned to 
    /// any release.
    /// </summary>
    internal class UnassignedEntitiesValidation : IValidator
    {
        /// <summary>
        /// Validate the context: look for user stories and bugs not assigned to 
        /// any release.
        /// </summary>
        /// <param name="context">
        /// The context.
        /// </param>
        /// <returns>
        /// The collection of the <see cref="ValidationResult"/> instances.
        /// </returns>
        public IEnumerable<ValidationResult> Validate(ValidationContext context)
        {
            // This reads the lists in Metrics.Data, not Metrics.UserStories. All stories are
            // reported before any bugs.
            foreach (var entity in context.Metrics.Data.UserStories.Where(x => x.Release == null))
            {
                // The entity's ToString text is placed inside the quotes.
                yield return new ValidationResult($"'{entity}': is not assigned for any release", ValidationResultType.Error);
            }

            // Bugs get the same null-release test and the same message format as stories.
            foreach (var entity in context.Metrics.Data.Bugs.Where(x => x.Release == null))
            {
                yield return new ValidationResult($"'{entity}': is not assigned for any release", ValidationResultType.Error);
            }
        }
    }
}
