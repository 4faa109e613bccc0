namespace HappyBa.Code.Validation
{
    using System.Collections.Generic;
    using System.Linq;

    using HappyBa.Code.Interfaces;

    /// <summary>
    /// <see cref="IValidator"/> implementation: Look for user stories without tasks.
    /// </summary>
    internal class EachStoryShouldHaveTasks : IValidator
    {
        /// <summary>
        /// Validate the context: Look for user stories without tasks.
        /// </summary>
        /// <param name="context">
        /// The context.
        /// </param>
        /// <returns>
        /// The collection of the <see cref="ValidationResult"/> instances.
        /// </returns>
        public IEnumerable<ValidationResult> Validate(ValidationContext context) => 
            from entity in context.Metrics.UserStories
            where !entity.Tasks.Any()
            select new ValidationResult($"{entity.EntityType.Name}: {entity.Id} should have tasks", ValidationResultType.Warning);
    }
}
