/*
 * Checks the time entries each developer has logged in context.Metrics.UserTimes and lazily yields
 * errors. Employees who are not developers, or whose key text is in IgnoreEmployees, are skipped.
 * For each remaining employee it flags time logged against user stories, no entries at all, a
 * latest entry more than a day old, and a previous-day total other than 8 hours.
 */
namespace HappyBa.Code.Validation
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using HappyBa.Code.Data;
    using HappyBa.Code.Interfaces;

    /// <summary>
    /// Validate employee spent time
    /// </summary>
    internal class TimeValidator : IValidator
    {
        /// <summary>
        /// Validate the context
        /// </summary>
        /// <param name="context">
        /// The context.
        /// </param>
        /// <returns>
        /// The <see cref="IEnumerable{T}"/> instances of <see cref="ValidationResult"/>
        /// </returns>
        public IEnumerable<ValidationResult> Validate(ValidationContext context)
        {
            foreach (var times in context.Metrics.UserTimes)
            {
                if (!context.Metrics.IsDeveloper(times.Key)
                    || context.IgnoreEmployees.Contains(times.Key.ToString()))
                {
                    continue;
                }

                // A story matches when any of this employee's entries has an Assignable with the
                // story's Id.
                var stories = context.Metrics.UserStories.Where(x => times.Value.Any(y => x.Id == y.Assignable.Id)).ToArray();
                if (stories.Any())
                {
                    yield return new ValidationResult($"{times.Key} have logged time on user stories: '{string.Join(",", stories.Select(x => x.Id))}' ", ValidationResultType.Error);
                }

                var last = times.Value.OrderBy(x => x.Date).LastOrDefault();
                var today = DateTime.UtcNow.ToShortDateString();

                if (last == null)
                {
                    yield return new ValidationResult($"{times.Key} don't log time at all", ValidationResultType.Error);
                    // The later checks need a latest entry, so they are skipped for this employee.
                    continue;
                }

                // An entry 30 hours old gives 1.25 days and is reported.
                if ((DateTime.UtcNow - last.Date).TotalDays > 1)
                {
                    yield return new ValidationResult($"{times.Key} have logged time {(DateTime.UtcNow - last.Date).TotalDays:0.##} day(s) ago", ValidationResultType.Error);
                }

                // The latest entry whose short date string differs from today's UTC date is taken
                // as the previous working day.
                var lastNotToday = times.Value.OrderBy(x => x.Date).LastOrDefault(x => !string.Equals(x.Date.ToShortDateString(), today));
                if (lastNotToday != null)
                {
                    // Sums every entry within 12 hours either way of that entry, so 3h plus 5h
                    // gives 8 and passes, while 7.5 is reported.
                    var timeSpent = times.Value.Where(x => Math.Abs((lastNotToday.Date - x.Date).TotalHours) < 12).Sum(x => x.Spent);

                    if (timeSpent != 8)
                    {
                        yield return new ValidationResult($"{times.Key} have logged {timeSpent:0.##}h on the previous day: {lastNotToday.Date.ToShortDateString()}", ValidationResultType.Error);
                    }
                }
            }
        }
    }
}
