/*
 * Declares a contract that turns IMetrics into a sequence of strings.
 */
using System.Collections.Generic;

namespace HappyBa.Code.Interfaces
{
  internal interface IStatisticsCalculator
  {
    IEnumerable<string> Calculate(IMetrics metrics);
  }
}
