/*
 * Checks each developer's workload and reports anyone with no in-progress work or with too much.
 * Developers are users accepted by Metrics.IsDeveloper whose ToString text is not in
 * IgnoreEmployees. For each one, the check counts the estimatable entities assigned to them,
 * excluding user stories, that Metrics.IsInProgress accepts. Results are yielded lazily, so
 * nothing runs until the caller enumerates them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using HappyBa.Code.Data;
using HappyBa.Code.Interfaces;

namespace HappyBa.Code.Validators
{
    /// <summary>
    ///     Нужно проверить, что у каждого разработчика в работе есть хотя бы одна задача, но не более <see cref="MaxTasksCount" />.
    /// </summary>
    internal class DevShouldHaveValidInDevTasks : IValidator
    {
        /// <summary>
        /// Inclusive upper bound: one or two in-progress items pass, and three or more produce an
        /// error.
        /// </summary>
        private const Int32 MaxTasksCount = 2;

        public IEnumerable<ValidationResult> Validate(ValidationContext context)
        {
            // Ignore entries are matched against the user's ToString text, so they must equal it
            // exactly.
            var developers = context.Metrics.Users.Where(context.Metrics.IsDeveloper)
                                    .Where(x => !context.IgnoreEmployees.Contains(x.ToString()));
            foreach (var u in developers)
            {
                // Assignment is matched by GeneralUser.Id. The result is materialised so the count
                // and the Id list share one enumeration.
                var inDevTasks =
                    context.Metrics.EstimatableEntities.Where(x => x.Assignments.Any(y => y.GeneralUser.Id == u.Id) &&
                                                                   !(x is UIUserStory))
                           .Where(context.Metrics.IsInProgress)
                           .ToArray();

                // For example, items 5, 8 and 9 give "...more than 2 tasks or bugs in development:
                // 5, 8, 9".
                if (inDevTasks.Length > MaxTasksCount)
                {
                    yield return new ValidationResult(
                        String.Format(
                            "Developer {0} have more than {1} tasks or bugs in development: {2}", u,
                            MaxTasksCount,
                            String.Join(", ", inDevTasks.Select(x => x.Id))), ValidationResultType.Error) {User = u};
                }
                else //  У сотрудника нет в работе ни одной задачи.
                if (inDevTasks.Length == 0)
                {
                    yield return new ValidationResult(String.Format("Developer {0} don't have any tasks or bugs", u), ValidationResultType.Error) {User = u};
                }
            }
        }
    }
}
