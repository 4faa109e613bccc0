/*
 * Checks the time logged by each user, skipping users not counted as developers and users whose
 * string form is in the ignore list. For each remaining user it lazily yields errors for time
 * logged directly on user stories, for no logged time at all or a latest entry more than one day
 * old, and for a previous-day total other than exactly eight hours. Each result carries the user
 * key.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using HappyBa.Code.Data;
using HappyBa.Code.Interfaces;

namespace HappyBa.Code.Validators
{
    class TimeValidation : IValidator
    {
        #region Public Methods and Operators

        public IEnumerable<ValidationResult> Validate(ValidationContext context)
        {
            foreach (var times in context.Metrics.UserTimes)
            {
                if (!context.Metrics.IsDeveloper(times.Key))
                {
                    continue;
                }

                // The ignore list is matched against the key's ToString() text, so its entries
                // must use that same form.
                if (context.IgnoreEmployees.Contains(times.Key.ToString()))
                {
                    continue;
                }

                // A story counts as a problem when any of this user's entries has an Assignable id
                // equal to the story id.
                var problems =
                    context.Metrics.UserStories.Where(x => times.Value.Any(y => x.Id == y.Assignable.Id))
                        .ToArray();
                if (problems.Any())
                {
                    yield return
                        new ValidationResult(
                            string.Format("{0} have logged time on user stories: '{1}' ", times.Key, string.Join(",", problems.Select(x => x.Id))),
                                          ValidationResultType.Error) { User = times.Key };

                }

                var lastTime = times.Value.OrderBy(x => x.Date).LastOrDefault();
                string today = DateTime.UtcNow.ToShortDateString();
                // This is the latest entry whose short-date text differs from today's UTC short
                // date, and it sets the day for the eight-hour check.
                Time lastNotToday = times.Value.OrderBy(x => x.Date).LastOrDefault(x => !string.Equals(x.Date.ToShortDateString(), today));
                if (lastTime == null)
                {
                    yield return new ValidationResult(string.Format("{0} don't log time at all", times.Key), ValidationResultType.Error) { User = times.Key };
                }
                else if ((DateTime.UtcNow - lastTime.Date).TotalDays > 1)
                {
                    yield return
                        new ValidationResult(
                            string.Format(
                                "{0} have logged time {1:0.##} day(s) ago",
                                times.Key,
                                (DateTime.UtcNow - lastTime.Date).TotalDays),
                            ValidationResultType.Error) { User = times.Key };
                }

                if (lastNotToday != null)
                {
                    // Sums every entry less than 12 hours either side of that entry's timestamp;
                    // with a reference at noon, entries from just after midnight to just before
                    // the next midnight count.
                    var lastTimesSpent = times.Value.Where(x => Math.Abs((lastNotToday.Date - x.Date).TotalHours) < 12).Sum(x => x.Spent);
                    // The total must be exactly 8, so 7.5 or 8.5 hours both yield an error.
                    if (lastTimesSpent != 8)
                    {
                        yield return new ValidationResult(
                            string.Format(
                                "{0} have logged {1:0.##}h on the previous day: {2}",
                                times.Key,
                                lastTimesSpent,
                                lastNotToday.Date.ToShortDateString()),
                            ValidationResultType.Error)
                                     {
                                         User = times.Key
                                     };
                    }
                }
            }
        }

        #endregion
    }
}
