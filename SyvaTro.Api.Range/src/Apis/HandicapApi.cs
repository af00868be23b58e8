/*
 * Reads the current user's handicap record and handicap value. Both calls build GET links directly
 * from the cloud client's BaseUrl rather than from ApiInfo and perform them with the cloud
 * client's login.
 */
using System.Threading;
using System.Threading.Tasks;
using SyvaTro.Api.Range.Abstractions.Extensions;
using SyvaTro.Api.Range.Abstractions.Interfaces;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.Api.Range.Abstractions.Models.Handicap;

namespace SyvaTro.Api.Range.Apis;

public class HandicapApi : IHandicapApi
{
	private readonly ICloudClient _cloudClient;
	private readonly ApiInfo _apiInfo;

	public HandicapApi(ICloudClient cloudClient, ApiInfo apiInfo)
	{
		_cloudClient = cloudClient;
		_apiInfo = apiInfo;
	}
	
	public Task<HandicapRecord> GetHandicapRecord(CancellationToken cancellationToken = default,
		string apiVersion = "1.0")
	{
		// BaseUrl is concatenated as it stands, so it needs a trailing slash: a base of "<host>/"
		// yields "<host>/api/hcp/record".
		var endpoint = $"{_cloudClient.BaseUrl}api/hcp/record";
		
		var link = new Link
		{
			Method = "GET",
			Href = endpoint
		};
		
		return link.PerformAsync<HandicapRecord>(_cloudClient.Login, cancellationToken: cancellationToken, apiVersion: apiVersion);
	}

	public Task<double> GetHandicap(CancellationToken cancellationToken = default, string apiVersion = "1.0")
	{
		// Same URL rule as the record call: a base of "<host>/" yields "<host>/api/hcp".
		var endpoint = $"{_cloudClient.BaseUrl}api/hcp";
		
		var link = new Link
		{
			Method = "GET",
			Href = endpoint
		};
		
		// The response body is read as a single double.
		return link.PerformAsync<double>(_cloudClient.Login, cancellationToken: cancellationToken, apiVersion: apiVersion);
	}
}
