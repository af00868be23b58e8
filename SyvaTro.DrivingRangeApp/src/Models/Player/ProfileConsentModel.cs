/*
 * Rows for a profile consent list: Header is a plain caption row, and Item is a consent that can
 * open its detail page and toggle its accepted state. Every Item holds the same shared collection
 * of rows, which lets a toggle on one coach consent update sibling rows with the same key or
 * facility. A toggle passes a network check and an editability check, then shows a progress HUD
 * and sends the change either as a profile save or as consent calls through IProfileService; in
 * the consent path Accepted is finally set from the server's reply.
 */
namespace SyvaTro.DrivingRangeApp.Models.Player
{
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using MvvmCross.Commands;
    using MvvmCross.Navigation;
    using MvvmCross.ViewModels;
    using SyvaTro.Api.Range.Abstractions.Models.Account;
    using SyvaTro.DrivingRangeApp.Models.TermsAndConditions;
    using SyvaTro.DrivingRangeApp.Resources;
    using SyvaTro.DrivingRangeApp.Services.Interfaces;
    using SyvaTro.DrivingRangeApp.ViewModels.Onboarding;

    public class ProfileConsentModel
    {
        public class Header : IProfileConsent
        {
            public string Text { get; set; }
        }

        public class Item : MvxNotifyPropertyChanged, IProfileConsent
        {
            private readonly IMvxNavigationService _navigationService;
            private readonly IProgressHudService _progressHudService;
            private readonly IProfileService _profileService;
            private readonly IErrorHandlingService _errorHandlingService;
            private readonly INetworkService _networkService;
            private readonly IUserInteraction _userInteraction;
            /// <summary>
            /// The list this item appears in; coach toggles search it for items sharing a key or
            /// facility and set their Accepted directly.
            /// </summary>
            private readonly MvxObservableCollection<IProfileConsent> _profileConsents;

            private bool _accepted;
            /// <summary>
            /// When false, a toggle is refused and the UI is told to re-read the unchanged Accepted
            /// value.
            /// </summary>
            public bool IsEditable { get; set; } = true;

            public Item(IMvxNavigationService navigationService, IProgressHudService progressHudService, IProfileService profileService, IErrorHandlingService errorHandlingService, INetworkService networkService, IUserInteraction userInteraction, MvxObservableCollection<IProfileConsent> profileConsents)
            {
                _navigationService = navigationService;
                _progressHudService = progressHudService;
                _profileService = profileService;
                _errorHandlingService = errorHandlingService;
                _networkService = networkService;
                _userInteraction = userInteraction;
                _profileConsents = profileConsents;
                // GoToDetail can execute only when ShowDisclosure is true, that is, when a link
                // exists and the item is not a coach consent.
                GoToDetail = new MvxAsyncCommand(DoGoToDetail, () => ShowDisclosure);
                ChangeConsentStatus = new MvxAsyncCommand(DoChangeConsentStatus);
            }

            public string Text { get; set; }
            public string DetailTitle { get; set; }
            public string Link { get; set; }
            public string Key { get; set; }
            public string Version { get; set; }
            public DateTimeOffset Updated { get; set; }
            public ProfileConsentSourceType Type { get; set; }

            public string FacilityId { get; set; }

            public bool ShowDisclosure => !string.IsNullOrEmpty(Link) && Type != ProfileConsentSourceType.Coach;

            public bool Accepted
            {
                get => _accepted;
                set => SetProperty(ref _accepted, value);
            }

            public IMvxAsyncCommand GoToDetail { get; }

            private Task DoGoToDetail()
            {
                return _navigationService.Navigate<TermsAndConditionsDetailsViewModel, TermsAndConditionsDetailsParameter>(new TermsAndConditionsDetailsParameter
                {
                    Page = TermsAndConditionsDetailsParameterPage.Consent,
                    Title = DetailTitle,
                    Link = Link,
                });
            }

            public IMvxAsyncCommand ChangeConsentStatus { get; }

            private async Task DoChangeConsentStatus()
            {
                if (!_networkService.IsInternetAvailable)
                {
                    await _userInteraction.AlertAsync(Strings.NoInternetConnectionMessage, Strings.NoInternetConnectionTitle, Strings.OK);
                    return;
                }

                // Raising Accepted without changing it makes a bound control re-read the stored
                // value instead of keeping the user's flip.
                if (!IsEditable)
                {
                    await base.RaisePropertyChanged(() => Accepted);
                    return;
                }

                await _progressHudService.ShowAsync();
                // Marketing consent lives on the profile itself: the flipped value is saved with a
                // 15-second cancellation and copied to the local profile, and Accepted flips only
                // after both succeed; any failure leaves Accepted unchanged and shows no error.
                if (Type == ProfileConsentSourceType.Syvatro)
                {
                    try
                    {
                        var profile = _profileService.Profile.ToProfile();
                        profile.AcceptedMarketingConsent = !Accepted;
                        await _profileService.SaveProfileAsync(profile, new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(15)).Token);
                        _profileService.UpdateLocalProfile(profile);
                        Accepted = !Accepted;
                    }
                    catch (Exception)
                    {
                    }

                    _progressHudService.Dismiss();
                    return;
                }
                else
                {
                    try
                    {
                        if (Type == ProfileConsentSourceType.Partner)
                        {
                            await ChangeConsent(this, !Accepted);
                        }
                        else if (Type == ProfileConsentSourceType.Coach)
                        {
                            // Coach consents are grouped by facility so that turning one on can
                            // switch off the other accepted coach consents at the same facility.
                            var coachConsents = _profileConsents.OfType<Item>().Where(pc => pc.Type == ProfileConsentSourceType.Coach).GroupBy(c => c.FacilityId);
                            var reqStatus = !Accepted;

                            // Only enabling triggers the exclusion pass. Example: facility A lists
                            // accepted key k1 and this item's k2; turning k2 on collects k1 at A,
                            // then any other accepted k1 rows at other facilities, sets them all
                            // false, and sends one off request per distinct key, here just k1.
                            if (reqStatus)
                            {
                                var itemsToDisable = new System.Collections.Generic.List<Item>();
                                foreach (var facilityConsents in coachConsents)
                                {
                                    if (facilityConsents.Count() > 1 && facilityConsents.Any(c => c.Key == Key))
                                    {
                                        var enabled = facilityConsents.Where(c => c.Accepted && c.Key != Key);
                                        itemsToDisable.AddRange(enabled);
                                    }
                                }

                                var sameKeyItems = _profileConsents.OfType<Item>().Where(pc => pc.Accepted && itemsToDisable.Any(d => d.Key == pc.Key));
                                itemsToDisable.AddRange(sameKeyItems);

                                foreach (var ci in itemsToDisable)
                                {
                                    ci.Accepted = false;
                                }

                                if (itemsToDisable.Any())
                                {
                                    // The second pass can add the same row twice and several rows
                                    // can share a key, so grouping by key keeps one server call
                                    // per consent key.
                                    var oneConsentPerKey = itemsToDisable.GroupBy(c => c.Key).Select(c => c.First());
                                    foreach (var c in oneConsentPerKey)
                                    {
                                        await ChangeConsent(c, false);
                                    }
                                }
                            }

                            // Rows elsewhere with this same key mirror the new state locally
                            // before the server call.
                            foreach (var cl in _profileConsents.OfType<Item>().Where(pc => pc.Key == Key && pc != this))
                            {
                                cl.Accepted = reqStatus;
                            }

                            Accepted = reqStatus;

                            await ChangeConsent(this, reqStatus);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Failures in the partner and coach paths close the HUD and are reported
                        // through the error service; rows already switched locally keep their new
                        // value.
                        _progressHudService.Dismiss();
                        await _errorHandlingService.NotifyUserAsync(ex, typeof(IProfileService), true);
                    }
                }

                _progressHudService.Dismiss();
            }

            /// <summary>
            /// Builds the request from the item's key, version and update time, then sets the
            /// item's Accepted from the returned consent, so the server's answer overrides the
            /// value set locally beforehand.
            /// </summary>
            private async Task ChangeConsent(Item item, bool accepted)
            {
                AccountConsent req = new AccountConsent()
                {
                    Key = item.Key,
                    Accepted = accepted,
                    AcceptedVersion = item.Version,
                    Updated = item.Updated,
                };
                AccountConsent acc = await _profileService.AcceptConsent(req).ConfigureAwait(false);
                item.Accepted = acc.Accepted;
            }
        }
    }
}
