/*
 * Wraps the account endpoints of a cloud API: profile read and save, signup, username check,
 * profile picture, password and e-mail changes, OpenID configuration and consents. Most methods
 * look up a named link in the inherited ApiInfo.Links and run it through link extension methods,
 * passing the inherited Login for authenticated calls or null for anonymous ones. Responses are
 * either deserialized into a model or turned into an ErrorResponseException.
 * GetGroupedConsentsAsync chains several of these calls and regroups the account's consents under
 * partners, splitting some partners into per-facility entries.
 */
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using SyvaTro.Api.Range.Abstractions.Extensions;
using SyvaTro.Api.Range.Abstractions.Interfaces;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.Api.Range.Abstractions.Models.Account;
using SyvaTro.Api.Range.Abstractions.Models.Facility;
using SyvaTro.Api.Range.Extensions;

namespace SyvaTro.Api.Range
{
    public class CloudLogin : BaseClient, ICloudLogin
    {
        /// <summary>
        /// The logger is created for the CloudLogin category; login and baseUrl go unchanged to
        /// BaseClient, which supplies the ApiInfo and Login used by every method below.
        /// </summary>
        public CloudLogin(ILoggerFactory loggerFactory, Abstractions.Authentication.ILogin login,  string baseUrl)
            : base(loggerFactory.CreateLogger<CloudLogin>(), login, baseUrl)
        {
        }

        public Task<Profile> GetProfileAsync(CancellationToken cancellationToken = default(CancellationToken), string apiVersion = "1.0")
        {
            // The link's address and HTTP method come from ApiInfo rather than being hard-coded
            // here; passing Login makes the request authenticated.
            var link = ApiInfo.Links["my_profile"];
            return link.PerformAsync<Profile>(Login, cancellationToken: cancellationToken, apiVersion: apiVersion);
        }

        public async Task<Profile> SaveProfileAsync(Profile profile, CancellationToken cancellationToken = default(CancellationToken), string apiVersion = "1.0")
        {
            var link = ApiInfo.Links["my_profile_edit"];
            var response = await link.PerformResponseAsync(Login, profile, cancellationToken, apiVersion).ConfigureAwait(false);

            // The body is read before the status check so that one string can be parsed as a
            // Profile on success or as an ErrorResponse on failure.
            var responseContent = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

            if (response.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<Profile>(responseContent);
            }
            var error = JsonConvert.DeserializeObject<ErrorResponse>(responseContent);
            throw new ErrorResponseException(error);
        }

        public async Task<bool> SignupAsync(SignupProfile profile, CancellationToken cancellationToken = default(CancellationToken), string apiVersion = "1.0")
        {
            var link = ApiInfo.Links["register_account"];
            // Login is null because the account being registered does not exist yet, so the
            // request goes out without credentials.
            var response = await link.PerformResponseAsync(null, profile, cancellationToken, apiVersion).ConfigureAwait(false);

            // Any failure surfaces only as an exception from this extension, so the true returned
            // below carries no extra information.
            await response.BetterEnsureSuccessStatusCodeOrThrowErrorResponseException(HttpStatusCode.BadRequest).ConfigureAwait(false);
            return true;
        }

        public Task<PasswordRules> GetPasswordRulesAsync(CancellationToken cancellationToken = default(CancellationToken), string apiVersion = "1.0")
        {
            var link = ApiInfo.Links["password_rules"];
            // Fetched with a null login, like the signup call, so no signed-in user is needed.
            return link.PerformAsync<PasswordRules>(null, cancellationToken: cancellationToken, apiVersion: apiVersion);
        }

        public async Task<bool> CheckUsernameUniquenessAsync(string username, CancellationToken cancellationToken = default(CancellationToken), string apiVersion = "1.0")
        {
            var link = ApiInfo.Links["check_uniqueness"];
            var uri = new UriBuilder(link.Href);
            // Only the empty-query case is shown to work cleanly: for an href with no query,
            // username "a b" gives the query "nickname=a%20b", since Uri.EscapeDataString
            // percent-encodes the space.
            uri.Query = (string.IsNullOrWhiteSpace(uri.Query) ? "" : "&") + "nickname=" + Uri.EscapeDataString(username);
            // A fresh Link is built because the href changed; the original method is copied so the
            // request kind is kept.
            link = new Link { Href = uri.Uri.AbsoluteUri, Method = link.Method };
            var data = await link.PerformJObjectAsync(null, null, cancellationToken, apiVersion).ConfigureAwait(false);
            // The answer is read from the isUnique property of the returned JSON object.
            return data.Value<bool>("isUnique");
        }

        public async Task<ProfilePictureResponse> UploadProfilePicture(System.IO.Stream stream, CancellationToken cancellationToken = default(CancellationToken), string apiVersion = "1.0")
        {
            // Both checks run before any network work, so a bad stream fails fast with an
            // ArgumentException naming the parameter.
            if (stream == null)
                throw new ArgumentException("The stream is null", nameof(stream));
            if (!stream.CanRead)
                throw new ArgumentException("Can not read from the stream", nameof(stream));

            var link = ApiInfo.Links["my_profile_picture_upload"];

            var data = new MultipartFormDataContent();
            // The form field is "File" and the file name is always "profile.jpg", whatever format
            // the stream holds; StreamContent reads from the stream's current position.
            data.Add(new StreamContent(stream), "File", "profile.jpg");

            var response = await link.PerformResponseAsync(Login, data, cancellationToken, apiVersion).ConfigureAwait(false);
            await response.BetterEnsureSuccessStatusCodeOrThrowErrorResponseException(HttpStatusCode.BadRequest).ConfigureAwait(false);
            var result = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            return JsonConvert.DeserializeObject<ProfilePictureResponse>(result);
        }

        public async Task RemoveProfilePicture(CancellationToken cancellationToken = default(CancellationToken), string apiVersion = "1.0")
        {
            // Removal takes two round trips: the profile is fetched first and its extension method
            // then performs the removal.
            var profile = await GetProfileAsync(cancellationToken, apiVersion).ConfigureAwait(false);
            await profile.RemoveProfilePictureAsync(Login, cancellationToken, apiVersion).ConfigureAwait(false);
        }

        public async Task<bool> ResetPasswordAsync(ResetPassword request, CancellationToken cancellationToken = default(CancellationToken), string apiVersion = "1.0")
        {
            var link = ApiInfo.Links["my_password_reset"];
            var response = await link.PerformResponseAsync(Login, request, cancellationToken, apiVersion).ConfigureAwait(false);
            var content = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            // The body is parsed as an ErrorResponse even on success, and both a 2xx status and
            // Succeeded must hold; a 2xx reply with Succeeded false still throws with that result.
            var result = JsonConvert.DeserializeObject<ErrorResponse>(content);
            if (response.IsSuccessStatusCode && result.Succeeded)
            {
                return true;
            }
            throw new ErrorResponseException(result);
        }

        public async Task<bool> ChangePasswordAsync(ChangePassword request, CancellationToken cancellationToken = default(CancellationToken), string apiVersion = "1.0")
        {
            var link = ApiInfo.Links["my_password_update"];
            // Follows the same success rule as ResetPasswordAsync, including the throw on a 2xx
            // reply whose Succeeded flag is false.
            var response = await link.PerformResponseAsync(Login, request, cancellationToken, apiVersion).ConfigureAwait(false);
            var content = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            var result = JsonConvert.DeserializeObject<ErrorResponse>(content);
            if (response.IsSuccessStatusCode && result.Succeeded)
            {
                return true;
            }
            throw new ErrorResponseException(result);
        }

        public async Task<bool> ChangeEmailAddressAsync(ChangeEmailAddress request, CancellationToken cancellationToken = default(CancellationToken), string apiVersion = "1.0")
        {
            var link = ApiInfo.Links["my_email_update"];
            // Follows the same success rule as ResetPasswordAsync.
            var response = await link.PerformResponseAsync(Login, request, cancellationToken, apiVersion).ConfigureAwait(false);
            var content = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            var result = JsonConvert.DeserializeObject<ErrorResponse>(content);
            if (response.IsSuccessStatusCode && result.Succeeded)
            {
                return true;
            }
            throw new ErrorResponseException(result);
        }

        public Task<OpenIdConfiguration> GetOpenIdConfigurationAsync(CancellationToken cancellationToken = default(CancellationToken), string apiVersion = "1.0")
        {
            var link = ApiInfo.Links["openid-configuration"];
            // Fetched without credentials.
            return link.PerformAsync<OpenIdConfiguration>(null, cancellationToken: cancellationToken, apiVersion: apiVersion);
        }

        /// <summary>
        /// Unlike the profile methods, apiVersion defaults to null here and in the other consent
        /// methods; what null means is left to PerformAsync. This returns only the paginated
        /// wrapper, not every item.
        /// </summary>
        public Task<PaginatedResponse<AccountConsent>> GetConsentsAsync(CancellationToken cancellationToken = default(CancellationToken), string apiVersion = null)
        {
            var link = ApiInfo.Links["consents"];
            return link.PerformAsync<PaginatedResponse<AccountConsent>>(Login, cancellationToken: cancellationToken, apiVersion: apiVersion);
        }

        public Task<AccountConsent> EditConsentAsync(AccountConsent accountConsent, CancellationToken cancellationToken = default(CancellationToken), string apiVersion = null)
        {
            // The edit link comes from the consent object itself, so the consent must carry an
            // "edit" link as returned by the server.
            var link = accountConsent.Links["edit"];
            return link.PerformAsync<AccountConsent>(Login, accountConsent, cancellationToken, apiVersion);
        }

        public Task<AccountConsent> AddConsentAsync(FacilityConsent consent, bool accepted, CancellationToken cancellationToken = default(CancellationToken), string apiVersion = null)
        {
            // The consent_update link template is filled with the facility consent's key, and
            // ToAccountConsent builds the request body carrying the accepted flag.
            var link = ApiInfo.Links["consent_update"].TemplateWithParameters(new Dictionary<string, string> { { "key", consent.Key } });
            var newConsent = consent.ToAccountConsent(accepted);
            return link.PerformAsync<AccountConsent>(Login, newConsent, cancellationToken, apiVersion);
        }

        // Equivalent to calling GetConsentsAsync and then GetPartnerAsync for each partner returned
        // but reduces calls made
        public async Task<IEnumerable<AccountPartner>> GetGroupedConsentsAsync(CancellationToken cancellationToken = default(CancellationToken), string apiVersion = null)
        {
            // Get all consents
            var consents = await GetConsentsAsync(cancellationToken, apiVersion).ConfigureAwait(false);
            // GetAllItemsAsync collects every page, not just the first one returned above.
            var allConsents = await consents.GetAllItemsAsync().ConfigureAwait(false);

            // With no consents the partner request is skipped entirely and an empty array is
            // returned.
            if (allConsents == null || !allConsents.Any())
            {
                return new AccountPartner[0];
            }

            // Get distinct keys
            var keys = allConsents.Select(c => c.Key).Distinct();
            // templates are missing? Construct manually
            var uri = new UriBuilder(allConsents.First().Links["partner"].Href);
            // All keys go in one request: keys "a" and "b c" give "?key=a&key=b+c", since
            // HttpUtility.UrlEncode turns a space into '+'. The base href is the first consent's
            // partner link.
            uri.Query = "?" + string.Join("&", keys.Select(x => "key=" + HttpUtility.UrlEncode(x)));
            // The method is fixed to GET because the link is built by hand.
            var link = new Link { Method = "GET", Href = uri.Uri.AbsoluteUri };
            var partners = await link.PerformAsync<PaginatedResponse<Partner>>(Login, null, cancellationToken, apiVersion).ConfigureAwait(false);

            // A null response or an empty first page both end in an empty result.
            if(partners?.Items == null || !partners.Items.Any())
            {
                return new AccountPartner[0];
            }

            var allPartners = await partners.GetAllItemsAsync().ConfigureAwait(false);

            var ret = new List<AccountPartner>();
            foreach (var partner in allPartners)
            {
                // The account consents whose key appears among this partner's consents.
                var partnerConsents = allConsents.Where(ac => partner.Consents.Any(c => c.Key == ac.Key)).ToList();
                // A single consent of kind "CoachDataSharing" is enough to switch this partner to
                // per-facility entries.
                var partnerHasCoachDataSharingConsent = partner.Consents.Any(c => c.Kind == "CoachDataSharing");
                // Vi har samtycke för coachdata, dela upp per faciliets i stället
                if(partnerHasCoachDataSharingConsent)
                {
                    // Each facility becomes an entry whose Partner.Id is the facility id, so a
                    // facility shared by several partners collects all of their consents in one
                    // entry.
                    foreach (var facility in partner.Facilities)
                    {
                        var facilityPartner = ret.FirstOrDefault(fp => fp.Partner.Id == facility.Id);
                        if(facilityPartner == null)
                        {
                            // Partner.Consents keeps only the partner consents that the account
                            // actually has, matched by key.
                            facilityPartner = new AccountPartner
                            {
                                Partner = new Partner
                                {
                                    Id = facility.Id,
                                    Name = facility.Name,
                                    Consents = partner.Consents.Where(c => allConsents.Any(ac => ac.Key == c.Key)).ToArray()
                                },
                                Consents = partnerConsents
                            };

                            // Lägg in extrainfo i account consent så att vi kan visa consenterna på rätt faciliets
                            foreach (var consent in facilityPartner.Consents)
                            {
                                // These objects are the same ones held in allConsents, so the
                                // ExtraInfo set here is also seen in any other entry holding the
                                // same consent.
                                consent.ExtraInfo = partner.Name;
                            }
                            ret.Add(facilityPartner);
                        }
                        else
                        {
                            // Merge step for a facility already added by an earlier partner.
                            var consentsAlreadyPresent = facilityPartner.Consents.ToList();
                            var consentsToAdd = allConsents.Where(ac =>
                                    partner.Consents.Any(c => c.Key == ac.Key)).ToList();

                            foreach (var consent in consentsToAdd)
                            {
                                // Keys already present are skipped and keep their earlier
                                // ExtraInfo: with existing keys {a} and this partner bringing {a,
                                // b}, only b is added and tagged with this partner's name.
                                if (consentsAlreadyPresent.Any(fpc => fpc.Key == consent.Key)) continue;
                                consent.ExtraInfo = partner.Name;
                                consentsAlreadyPresent.Add(consent);
                            }
                            var facilityPartnerConsents = facilityPartner.Partner.Consents.ToList();
                            facilityPartnerConsents.AddRange(partner.Consents.Where(c =>
                                allConsents.Any(ac => ac.Key == c.Key)));

                            // Grouping by key and taking the first item removes duplicate partner
                            // consents, keeping the earlier partner's copy.
                            facilityPartner.Partner.Consents = facilityPartnerConsents
                                .GroupBy(c => c.Key)
                                .Select(c => c.First())
                                .ToArray();

                            facilityPartner.Consents = consentsAlreadyPresent;
                        }
                    }
                }
                else
                {
                    // Partners without coach data sharing are kept whole as a single entry.
                    var facilityPartner = new AccountPartner
                    {
                        Partner = partner,
                        Consents = partnerConsents
                    };
                    ret.Add(facilityPartner);
                }
                
            }
            // Entries appear in partner order, and each facility entry sits at the position where
            // its facility was first seen.
            return ret;
        }
    }
}
