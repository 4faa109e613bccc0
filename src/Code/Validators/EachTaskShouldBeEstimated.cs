/*
 * Flags every task whose Effort is below 1, unless the first assigned developer is on the ignore
 * list. That developer is found with IsDeveloper over the task's assignments, and GetDevInfo
 * appends their name to the message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using HappyBa.Code.Data;
using HappyBa.Code.Interfaces;

namespace HappyBa.Code.Validators
{
    /// <summary>
    ///     Каждая задача должна быть оценена
    /// </summary>
    internal class EachTaskShouldBeEstimated : IValidator
    {
        public IEnumerable<ValidationResult> Validate(ValidationContext context)
        {
            foreach (var task in context.Metrics.Tasks)
            {
                UIAssignment devAssign = task.Assignments.FirstOrDefault(x => context.Metrics.IsDeveloper(x.GeneralUser));
                // Effort 0 or 0.5 fails. A task with no developer assignment is always reported,
                // because the exemption needs a non-null devAssign.
                if ((task.Effort < 1)
                    && !(devAssign != null && context.IgnoreEmployees.Contains(devAssign.GeneralUser.ToString())))
                {
                    yield return new ValidationResult(
                        String.Format(
                            "{0}: {1} should have effort, state: {2} {3}", task.EntityType.Name, task.Id,
                            task.EntityState, GetDevInfo(devAssign)), ValidationResultType.Error) {Entity = task, User = devAssign == null ? null : devAssign.GeneralUser};
                }
            }
        }

        /// <summary>
        /// Returns an empty suffix for null, so the message then ends after the state.
        /// </summary>
        private String GetDevInfo(UIAssignment devAssign)
        {
            if (devAssign == null)
            {
                return String.Empty;
            }

            return ", developer: " + devAssign.GeneralUser;
        }
    }
}
