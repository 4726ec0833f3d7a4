/*
 * Accepts a rate only if it is a string that parses to a number from 0 to 100 inclusive.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Obleza.Validation
{
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
	internal sealed class RateValidator : ValidationAttribute
	{
		protected override ValidationResult IsValid(object value, ValidationContext validationContext)
		{
			var isValid = false;
			if (value is string strValue)
			{
				var intValue = double.MinValue;
				// Parsing follows the current culture, so the culture decides which decimal
				// separator is accepted.
				if (double.TryParse(strValue, out intValue))
					isValid = intValue >= 0 && intValue <= 100;
			}

			return isValid
				? ValidationResult.Success
				: new ValidationResult(ErrorMessage, new[] {validationContext.MemberName});
		}
	}
}
