namespace HappyBa.Code.Validation
{
    using System.Collections.Generic;
    using System.Linq;

    using HappyBa.Code.Data;
    using HappyBa.Code.Interfaces;

    /// <summary>
    /// Validate defects for entities ready for dev, but not started yet
    /// </summary>
    internal class DefectsValidation : IValidator
    {
        /// <summary>
        /// Validate the context: look for user stories that have bugs while not started yet, 
        /// or that have more bugs than tasks.
        /// </summary>
        /// <param name="context">
        /// The context.
        /// </param>
        /// <returns>
        /// The collection of the <see cref="ValidationResult"/> instances.
        /// </returns>
        public IEnumerable<ValidationResult> Validate(ValidationContext context)
        {
            // The two checks below run separately, so one story can yield both an error and a
            // warning.
            foreach (UIUserStory entity in context.Metrics.UserStories)
            {
                if (entity.Bugs.Any()
                    && context.Metrics.IsReadyForDevelopment(entity)
                    && !context.Metrics.IsInProgress(entity))
                {
                    // Bug ids are joined with ", ", for example "Bugs: 12, 15".
                    yield return new ValidationResult($"{entity.EntityType.Name}: {entity.Id} Is in dev or not started, but have bugs: {string.Join(", ", entity.Bugs.Select(x => x.Id))}", ValidationResultType.Error);
                }

                // Only strictly more bugs warn, so 2 bugs and 2 tasks pass. A story with 1 bug and
                // no tasks warns.
                if (entity.Bugs.Count > entity.Tasks.Count)
                {
                    yield return new ValidationResult($"{entity.EntityType.Name}: {entity.Id} Too much bugs: {entity.Bugs.Count}, for {entity.Tasks.Count} tasks", ValidationResultType.Warning);
                }
            }
        }
    }
}
