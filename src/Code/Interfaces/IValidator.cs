/*
 * Declares a single validator that yields ValidationResult items as a sequence.
 */
using System.Collections.Generic;

namespace HappyBa.Code.Interfaces
{
  internal interface IValidator
  {
    IEnumerable<ValidationResult> Validate(ValidationContext context);
  }
}
