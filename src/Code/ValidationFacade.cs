/*
 * Runs every validator against one context and returns all results in one array, each tagged with
 * the producing validator's class name.
 */
using System.Collections.Generic;
using System.Linq;

using HappyBa.Code.Interfaces;



namespace HappyBa.Code
{
	class ValidationFacade : IValidationFacade
	{
		#region Services


		private readonly IList<IValidator> validators;

		#endregion
		#region Constructors


		public ValidationFacade(IList<IValidator> validators)
		{
			this.validators = validators;
		}

		#endregion
		#region IValidationFacade


		public IList<ValidationResult> Validate(ValidationContext context)
		{
			return validators.SelectMany(x => Validate(context, x)).ToArray();
		}

		private static IEnumerable<ValidationResult> Validate(ValidationContext context, IValidator x)
		{
			// Materialized so names set below stay on the returned objects even if Validate yields
			// lazily.
			var result = x.Validate(context).ToArray();
			foreach(var item in result)
			{
				item.ValidatorName = x.GetType().Name;
			}
			return result;
		}

		#endregion
	}
}
