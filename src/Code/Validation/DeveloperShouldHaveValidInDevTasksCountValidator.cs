/*
 * Flags each developer not on the ignore list whose count of in-progress work falls outside one to
 * MaxTasksCount. Every in-progress estimatable entity assigned to that developer counts, except
 * user stories.
 */
using System.Collections.Generic;
using System.Linq;
using HappyBa.Code.Data;
using HappyBa.Code.Interfaces;


namespace HappyBa.Code.Validation
{
    internal class DeveloperShouldHaveValidInDevTasksCountValidator : IValidator
    {
        /// <summary>
        /// The upper bound is inclusive: two in-progress items pass, while three produce an error
        /// listing all three ids.
        /// </summary>
        private const int MaxTasksCount = 2;

        #region Implementation of IValidator

        public IEnumerable<ValidationResult> Validate(ValidationContext context)
        {
            // Ignore-list entries are matched against the user's ToString() text, so both must use
            // the same format.
            var users = context.Metrics.Users.Where(context.Metrics.IsDeveloper).Where(x => !context.IgnoreEmployees.Contains(x.ToString()));

            foreach (var u in users)
            {
                var tasks = context.Metrics.EstimatableEntities.Where(x => x.Assignments.Any(y => y.GeneralUser.Id == u.Id)).Where(x => !(x is UIUserStory)).Where(context.Metrics.IsInProgress).ToArray();

                // A count of zero is also an error, so only one or two in-progress items are
                // accepted.
                if (tasks.Length > MaxTasksCount)
                {
                    yield return new ValidationResult(string.Format("Developer {0} have more than {1} tasks or bugs in development: {2}", u, MaxTasksCount, string.Join(", ", tasks.Select(x => x.Id))), ValidationResultType.Error);
                }
                else if (tasks.Length == 0) { yield return new ValidationResult(string.Format("Developer {0} don't have any tasks or bugs", u), ValidationResultType.Error); }
            }
        }

        #endregion
    }
}
