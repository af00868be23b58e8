using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using SyvaTro.Api.Range.Abstractions.Authentication;
using SyvaTro.Api.Range.Abstractions.Models;

namespace SyvaTro.Api.Range.Abstractions.Extensions
{
	/// <summary>
	/// Paging helpers that follow the named links ("first", "prev", "next") carried on a paginated
	/// response, using the response's own login.
	/// </summary>
	public static class PaginatedResponseExtensions
	{
		private static Task<PaginatedResponse<T>> FirstPageAsync<T>(this PaginatedResponse<T> response, ILogin login)
		{
			// Throws if the response carries no "first" link, since the dictionary indexer is used
			// without a key check.
			var link = response.Links["first"];
			return link.PerformAsync<PaginatedResponse<T>>(login, null, default, null);
		}

		/// <summary>
		/// Gets the first response page based on the first link in the response.
		/// </summary>
		/// <param name="response"></param>
		/// <returns></returns>
		public static Task<PaginatedResponse<T>> FirstPageAsync<T>(this PaginatedResponse<T> response)
		{
			return response.FirstPageAsync(response.Login);
		}

		private static Task<PaginatedResponse<T>> PreviousPageAsync<T>(this PaginatedResponse<T> response, ILogin login)
		{
			// A null login falls back to the response's own login.
			var link = response.Links["prev"];
			return link.PerformAsync<PaginatedResponse<T>>(login ?? response.Login, null, default, null);
		}

		/// <summary>
		/// Gets a response page based on the prev link in the response.
		/// </summary>
		/// <returns></returns>
		public static Task<PaginatedResponse<T>> PreviousPageAsync<T>(this PaginatedResponse<T> response)
		{
			return response.PreviousPageAsync(response.Login);
		}

		/// <summary>
		/// Determines if you can use NextPageAsync.
		/// </summary>
		/// <returns><c>true</c> if the response has a next page; otherwise, <c>false</c>.</returns>
		public static bool HasNextPage<T>(this PaginatedResponse<T> response)
		{
			// Only the presence of the "next" key is checked; the link's target is not inspected.
			return response.Links.ContainsKey("next");
		}

		private static Task<PaginatedResponse<T>> NextPageAsync<T>(this PaginatedResponse<T> response, ILogin login)
		{
			// Throws if there is no "next" link; call HasNextPage first.
			var link = response.Links["next"];
			return link.PerformAsync<PaginatedResponse<T>>(login, null, default, null);
		}

		/// <summary>
		/// Gets a response page based on the next link in the response.
		/// </summary>
		/// <returns></returns>
		public static Task<PaginatedResponse<T>> NextPageAsync<T>(this PaginatedResponse<T> response)
		{
			return response.NextPageAsync(response.Login);
		}

		/// <summary>
		/// Gets all the items on the first page and following next pages, returned in a single list.
		/// </summary>
		/// <param name="response"></param>
		/// <typeparam name="T"></typeparam>
		/// <returns></returns>
		public static async Task<List<T>> GetAllItemsAsync<T>(this PaginatedResponse<T> response)
		{
			// The current page's items come first, so the result keeps server order across pages.
			var items = new List<T>();
			items.AddRange(response.Items);

			while (response.HasNextPage())
			{
				var nextPage = await response.NextPageAsync(response.Login).ConfigureAwait(false);
				// Stops when the server returns the same page number again, so a "next" link that
				// points back to the current page cannot loop forever.
				if (nextPage.Page == response.Page)
				{
					break;
				}

				items.AddRange(nextPage.Items);
				// Advancing response makes the loop test the new page's links on the next pass.
				response = nextPage;
			}

			return items;
		}

		/// <summary>
		/// Get all items from possible multiple paginated responses
		/// </summary>
		/// <returns></returns>
		public static async Task<List<T>> GetAllItemsAsync<T>(this Link link, ILogin login,
			CancellationToken cancellationToken, string apiVersion = "1.0")
		{
			// The first page is fetched with the caller's cancellation token, but later pages are
			// fetched without it.
			var response = await link.PerformAsync<PaginatedResponse<T>>(login, null, cancellationToken, apiVersion)
				.ConfigureAwait(false);
			return await response.GetAllItemsAsync().ConfigureAwait(false);
		}
	}
}
