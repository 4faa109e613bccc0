/*
 * Reports an Error for every user story, task or bug that has no job custom field or leaves it
 * empty.
 */
using System.Collections.Generic;
using System.Linq;
using HappyBa.Code.Data;
using HappyBa.Code.Interfaces;

namespace HappyBa.Code.Validators
{
    internal class AllEntitiesShouldHaveJob : IValidator
    {
        public IEnumerable<ValidationResult> Validate(ValidationContext context)
        {
            foreach (var entity in context.Metrics.UserStories.Cast<UIEntityBase>()
                .Concat(context.Metrics.Tasks)
                .Concat(context.Metrics.Bugs))
            {
                // The name match ignores case, so "JOB" also counts; only the first matching field
                // is checked, and a null or empty value fails just like a missing field.
                var customField = entity.CustomFields.FirstOrDefault(x => string.Equals("job", x.Name, System.StringComparison.OrdinalIgnoreCase));

                if (customField == null || string.IsNullOrEmpty(customField.Value))
                {
                    yield return new ValidationResult(string.Format("{0}: {1} Each entity should have assigned job", entity.EntityType, entity.Id), ValidationResultType.Error) {Entity = entity};
                }
            }
        }
    }
}
