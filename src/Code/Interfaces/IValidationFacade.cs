/*
 * Declares validation of a ValidationContext that returns a list of ValidationResult items.
 */
using System.Collections.Generic;

namespace HappyBa.Code.Interfaces
{
  internal interface IValidationFacade
  {
    IList<ValidationResult> Validate(ValidationContext context);
  }
}
