/*
 * True only for four dot-separated parts that each parse as a byte (0 to 255).
 */
using System;
using System.Linq;

namespace SyvaTro.Api.Devices.Net
{
	internal static class NetworkUtil
	{
		public static bool IsValidIPv4Address(string address)
		{
			var parts = address.Split('.');
			if (parts.Length != 4)
				return false;

			return parts.All(p => byte.TryParse(p, out var _));
		}
	}
}
