/*
 * Scope strings a login can request: URL-style scopes for measurement, simulation, play, site,
 * license, facility, bag and booking access, plus the short names openid, profile, email, roles
 * and offline_access. AllScopes lists all thirteen constants in one array, so a caller can request
 * every scope at once. Calibration's value is the site scope.
 */
namespace SyvaTro.Api.Range.Abstractions.Authentication
{
	public static class Scopes
	{
		public const string AllMeasurements = "https://auth.syvatro.com/dr/measurements.all";
		public const string Simulate = "https://auth.syvatro.com/dr/simulate";
		public const string Play = "https://auth.syvatro.com/dr/play";
		public const string Calibration = "https://auth.syvatro.com/dr/site";
		public const string Licenses = "https://auth.syvatro.com/dr/license";
		public const string Facility = "https://auth.syvatro.com/dr/facility";
		public const string MyBag = "https://auth.syvatro.com/golf/my-bag";
		public const string OpenId = "openid";
		public const string Profile = "profile";
		public const string Email = "email";
		public const string Roles = "roles";
		public const string OfflineAccess = "offline_access";
		public const string Bookings = "https://auth.syvatro.com/golf/bookings";

		public static string[] AllScopes = new[]
		{
			OpenId,
			Profile,
			Email,
			OfflineAccess,
			Play,
			MyBag,
			Simulate,
			Roles,
			Bookings,
			AllMeasurements,
			Calibration,
			Licenses,
			Facility,
		};
	}
}
