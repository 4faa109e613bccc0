/*
 * Reports every assignment whose role differs from the role recorded for that user in
 * UserRoleAssociations. Users with no entry there are never checked.
 */
using System;
using System.Collections.Generic;
using HappyBa.Code.Data;
using HappyBa.Code.Interfaces;


namespace HappyBa.Code.Validation
{
    internal class SingleRoleValidator : IValidator
    {
        public IEnumerable<ValidationResult> Validate(ValidationContext context)
        {
            foreach (var assignable in context.Metrics.Assignables)
            {
                // The ordinal, case-sensitive comparison means a role name that differs only in
                // letter case is reported.
                if (context.Metrics.UserRoleAssociations.ContainsKey(assignable.GeneralUser.Id)
                    && !string.Equals(assignable.Role.Name, context.Metrics.UserRoleAssociations[assignable.GeneralUser.Id]))
                {
                    yield return new ValidationResult(string.Format("Invalid user '{0}' role '{1}'", assignable.GeneralUser, assignable.Role), ValidationResultType.Error);
                }
            }
        }
    }
}
