namespace HappyBa.Code.Validation
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using HappyBa.Code.Data;
    using HappyBa.Code.Interfaces;

    /// <summary>
    /// <see cref="IValidator"/> implementation: Look for all entities, if do not have assigned job name.
    /// </summary>
    // ReSharper disable once UnusedMember.Global
    internal class AllEntitiesShouldHaveJob : IValidator
    {
        /// <summary>
        /// Validate the context: Look for all entities, if do not have assigned job name.
        /// </summary>
        /// <param name="context">
        /// The context.
        /// </param>
        /// <returns>
        /// The collection of the <see cref="ValidationResult"/> instances.
        /// </returns>
        public IEnumerable<ValidationResult> Validate(ValidationContext context)
        {
            // Stories are checked first, then tasks, then bugs. The "job" field name matches
            // ignoring case. A missing field and an empty value both give an error.
            return from entity in context.Metrics.UserStories.Cast<UIEntityBase>().Concat(context.Metrics.Tasks).Concat(context.Metrics.Bugs)
                   let field = entity.CustomFields.FirstOrDefault(x => string.Equals("job", x.Name, StringComparison.OrdinalIgnoreCase))
                   where field == null || string.IsNullOrEmpty(field.Value)
                   select new ValidationResult($"{entity.EntityType}: {entity.Id} Each entity should have assigned job", ValidationResultType.Error);
        }
    }
}
