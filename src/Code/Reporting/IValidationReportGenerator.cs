/*
 * Declares a report step that consumes validation results and returns nothing.
 */
using System.Collections.Generic;
using HappyBa.Code.Interfaces;

namespace HappyBa.Code.Reporting
{
  internal interface IValidationReportGenerator
  {
    void Generate(IList<ValidationResult> results);
  }
}
