/*
 * Runs every configured statistics calculator on the same metrics and joins their lines in list
 * order; SelectMany calls each calculator only when the result is enumerated.
 */
using System.Collections.Generic;
using System.Linq;
using HappyBa.Code.Interfaces;

namespace HappyBa.Code
{
    internal class StatisticsFacade : IStatisticsFacade
    {
        private readonly IList<IStatisticsCalculator> calculators;

        public StatisticsFacade(IList<IStatisticsCalculator> calculators)
        {
            this.calculators = calculators;
        }

        public IEnumerable<string> Calculate(IMetrics metrics)
        {
            return calculators.SelectMany(x => x.Calculate(metrics));
        }
    }
}
