/*
 * Maps each UnitSystem value to a one-letter code: Metric to m, European to e, Us to u and
 * Japanese to j.
 */
using System;
using SyvaTro.Api.Range.Abstractions.Models.Account;

namespace SyvaTro.Api.Range.Abstractions.Extensions
{
	public static class UnitSystemExtensions
	{
		public static string GetAbbreviation(this UnitSystem enumerationValue)
		{
			switch (enumerationValue)
			{
				case UnitSystem.Metric:
					return "m";
				case UnitSystem.European:
					return "e";
				case UnitSystem.Us:
					return "u";
				
				case UnitSystem.Japanese:
					return "j";
				// Any other value, such as an integer cast to the enum, throws ArgumentException.
				default:
					throw new ArgumentException("Unknown UnitSystem");
			}
		}
	}
}
