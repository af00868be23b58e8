/*
 * Reads and changes a player's equipment bag and clubs. Each method looks up a named link in the
 * shared ApiInfo, fills its template with a player or club id, and performs it with the current
 * login from LoginApi. Bag reads fall back to the logged-in user's token subject when no player id
 * is given. Club calls work from a club id or from a whole club object.
 */
using System.IdentityModel.Tokens.Jwt;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using SyvaTro.Api.Range.Abstractions.Authentication;
using SyvaTro.Api.Range.Abstractions.Extensions;
using SyvaTro.Api.Range.Abstractions.Interfaces;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.Api.Range.Abstractions.Models.Equipment;
using SyvaTro.Api.Range.Extensions;

namespace SyvaTro.Api.Range.Apis
{
	internal class EquipmentApi : ApiBase, IEquipmentApi
	{
		/// <summary>
		/// Holds the named link set that every method looks up by key ("my_bag", "get_club", and so
		/// on) before a call.
		/// </summary>
		private readonly ApiInfo _apiInfo;
		
		public EquipmentApi(ILoginApi loginApi, ApiInfo apiInfo) : base(loginApi)
		{
			_apiInfo = apiInfo;
		}

		public Task<PaginatedResponse<MyBagItem<JObject>>> GetMyBag(string? playerId = null, CancellationToken cancellationToken = default, string apiVersion = "1.0")
		{
			var login = LoginApi.Login;
			Link link;
			// A null or empty playerId means the current user: the subject claim (Sub) of the
			// login's token payload becomes the id, so the result depends on the token that
			// LoginApi.Login holds.
			if (string.IsNullOrEmpty(playerId))
			{
				var payload = login.GetTokenPayload();
				playerId = payload.Payload.Sub;
			}
			link = _apiInfo.Links["my_bag"].TemplateWithParameters(new () { { "playerId", playerId } });
			return link.PerformAsync<PaginatedResponse<MyBagItem<JObject>>>(login, cancellationToken: cancellationToken, apiVersion: apiVersion);
		}

		public Task<PaginatedResponse<MyBagClub>> GetMyBagClubs(string? playerId = null, CancellationToken cancellationToken = default, string apiVersion = "1.0")
		{
			var login = LoginApi.Login;
			Link link;
			// Same fallback as GetMyBag: without a playerId, the token subject of the current
			// login fills the "playerId" template parameter.
			if (string.IsNullOrEmpty(playerId))
			{
				var payload = login.GetTokenPayload();
				playerId = payload.Payload.Sub;
			}
			link = _apiInfo.Links["my_bag_clubs"].TemplateWithParameters(new () { { "playerId", playerId } });
			return link.PerformAsync<PaginatedResponse<MyBagClub>>(login, cancellationToken: cancellationToken, apiVersion: apiVersion);
		}

		public Task<MyBagClub> GetClub(string clubId, CancellationToken cancellationToken = default, string apiVersion = "1.0")
		{
			var login = LoginApi.Login;
			var link = _apiInfo.Links["get_club"].TemplateWithParameters(new () { { "id", clubId } });
			return link.PerformAsync<MyBagClub>(login, cancellationToken: cancellationToken, apiVersion: apiVersion);
		}

		public Task<MyBagClub> CreateClub(string displayName, string clubHeadType, bool isRetired, CancellationToken cancellationToken = default, string apiVersion = "1.0")
		{
			var login = LoginApi.Login;
			var link = _apiInfo.Links["create_club"];
			// The body is an anonymous object whose properties are named after the parameters:
			// displayName, clubHeadType and isRetired.
			return link.PerformAsync<MyBagClub>(login, new { displayName, clubHeadType, isRetired }, cancellationToken, apiVersion);
		}

		public Task<MyBagClub> UpdateClub(MyBagClub club, CancellationToken cancellationToken = default, string apiVersion = "1.0")
		{
			var login = LoginApi.Login;
			// The club's Id fills the URL template and the whole club object is sent as the body,
			// so Id has to belong to the club being changed.
			var link = _apiInfo.Links["update_club"].TemplateWithParameters(new () { { "id", club.Id } });
			return link.PerformAsync<MyBagClub>(login, club, cancellationToken, apiVersion);
		}

		public Task DeleteClub(string clubId, CancellationToken cancellationToken = default, string apiVersion = "1.0")
		{
			var login = LoginApi.Login;
			var link = _apiInfo.Links["delete_club"].TemplateWithParameters(new () { { "id", clubId } });
			// Uses the non-generic PerformAsync, so nothing is read back from the response.
			return link.PerformAsync(login, cancellationToken: cancellationToken, apiVersion: apiVersion);
		}
	}
}
