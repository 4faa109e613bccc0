/*
 * Declares a contract with the calculator's signature: IMetrics in, strings out.
 */
using System.Collections.Generic;

namespace HappyBa.Code.Interfaces
{
  internal interface IStatisticsFacade
  {
    IEnumerable<string> Calculate(IMetrics metrics);
  }
}
