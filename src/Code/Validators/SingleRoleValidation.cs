/*
 * Yields an error for each assignable whose role name differs from the role recorded for its user
 * in the metrics' user-role map. Users with no entry in the map are never checked.
 */
namespace HappyBa.Code.Validators
{
    using System.Collections.Generic;

    using HappyBa.Code.Interfaces;

    using IValidator = HappyBa.Code.Interfaces.IValidator;

    /// <summary>
    /// The single role validation.
    /// </summary>
    internal class SingleRoleValidation : IValidator
    {
        /// <summary>
        /// The validate.
        /// </summary>
        /// <param name="context">
        /// The context.
        /// </param>
        /// <returns>
        /// The <see cref="IEnumerable"/>.
        /// </returns>
        public IEnumerable<ValidationResult> Validate(ValidationContext context)
        {
            foreach (var assignment in context.Metrics.Assignables)
            {
                if (context.Metrics.UserRoleAssociations.ContainsKey(assignment.GeneralUser.Id))
                {
                    // Because this comparison runs only after the ContainsKey guard, only users
                    // with a recorded role can produce a result. The message shows the user and
                    // the role as their own ToString formats them.
                    if (!string.Equals(assignment.Role.Name, context.Metrics.UserRoleAssociations[assignment.GeneralUser.Id]))
                    {
                        yield return
                            new ValidationResult(
                                string.Format("Invalid user '{0}' role '{1}'", assignment.GeneralUser, assignment.Role),
                                ValidationResultType.Error) { User = assignment.GeneralUser };
                    }
                }
            }
        }
    }
}
