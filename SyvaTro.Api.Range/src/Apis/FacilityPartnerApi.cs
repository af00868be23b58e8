/*
 * Looks up partners in two ways. One overload fills the templated get_facility_partners link with
 * a single facility id. The other rebuilds the get_partners link with a query string of consent
 * ids. Both take the login from an ICloudClient instead of deriving from ApiBase.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using SyvaTro.Api.Range.Abstractions.Interfaces;
using SyvaTro.Api.Range.Abstractions.Extensions;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.Api.Range.Abstractions.Models.Facility;
using SyvaTro.Api.Range.Extensions;

namespace SyvaTro.Api.Range.Apis;

public class FacilityPartnerApi : IFacilityPartnerApi
{
	private readonly ICloudClient _cloudClient;
	private readonly ApiInfo _apiInfo;

	public FacilityPartnerApi(ICloudClient cloudClient, ApiInfo apiInfo)
	{
		_cloudClient = cloudClient;
		_apiInfo = apiInfo;
	}

	public Task<PaginatedResponse<Partner>> GetFacilityPartners(string facilityId, CancellationToken cancellationToken = default,
		string apiVersion = "1.0")
	{
		var link = _apiInfo.Links["get_facility_partners"].TemplateWithParameters(new() { { "facilityId", facilityId } });
		return link.PerformAsync<PaginatedResponse<Partner>>(_cloudClient.Login, cancellationToken: cancellationToken, apiVersion: apiVersion);
	}

	public Task<PaginatedResponse<Partner>> GetFacilityPartners(IEnumerable<string> consentIds, CancellationToken cancellationToken = default,
		string apiVersion = "1.0")
	{
		var link = _apiInfo.Links["get_partners"];
		var uriBuilder = new UriBuilder(link.Href);
		var builder = new StringBuilder();
		foreach (var id in consentIds)
		{
			// Each id is URL-encoded and added as its own key parameter; for example, ids "a b"
			// and "c" build "&key=a+b&key=c".
			builder.Append("&key=" + System.Web.HttpUtility.UrlEncode(id));
		}
		// Substring(1) drops the leading "&"; with no consent ids the builder is empty and
		// the query is left empty.
		var query = builder.Length > 0 ? "?" + builder.ToString().Substring(1) : string.Empty;
		// Assigning Query replaces any query string that the link's Href already had.
		uriBuilder.Query = query;
		// Only Method and Href are copied into the new Link used for the call.
		link = new Link { Method = link.Method, Href = uriBuilder.Uri.AbsoluteUri };
		return link.PerformAsync<PaginatedResponse<Partner>>(_cloudClient.Login, cancellationToken: cancellationToken, apiVersion: apiVersion); 
	}
}
