/*
 * Produces one summary line per developer, counting the finished tasks and bugs assigned to them.
 * When any of that work has a positive effort, the line also gives the ratio of time spent to
 * estimated effort as a percentage.
 */
using System.Collections.Generic;
using System.Linq;
using HappyBa.Code.Data;
using HappyBa.Code.Interfaces;

namespace HappyBa.Code.Statistics
{
    internal class DevelopersTasksStatistics : IStatisticsCalculator
    {
        public IEnumerable<string> Calculate(IMetrics metrics)
        {
            foreach (var user in metrics.Users.Where(metrics.IsDeveloper))
            {
                var works = metrics.Tasks.Cast<UIEstimatableEntityBase>().Concat(metrics.Bugs).Where(metrics.IsFinished).Where(x => x.Assignments.Any(y => y.GeneralUser.Id == user.Id)).ToArray();

                yield return string.Format("{0}: Tasks done: {1}, Bugs fixed: {2} {3}", user, works.Count(metrics.IsTask), works.Count(metrics.IsBug), GetAverageExecutionTime(user, works));
            }
        }

        private string GetAverageExecutionTime(User user, IList<UIEstimatableEntityBase> works)
        {
            works = works.Where(x => x.Effort > 0).ToArray();

            if (!works.Any())
            {
                return string.Empty;
            }

            var effortSum = works.Sum(x => x.Effort);
            // Both sums are taken over the whole filtered set rather than per item: efforts 4 and
            // 6 with time spent 3 and 9 give 12/10*100 = 120%.
            return string.Format(", Average task execution time: {0:0.##}%", works.Sum(x => x.TimeSpent)/effortSum*100);
        }
    }
}
