/*
 * Builds the What's New info cards for either startup or the settings screen, using app version
 * tracking and the friends feature toggle to decide which cards appear. GetWhatsNewCards picks the
 * path, and each path builds a list of InfoCard and wraps it as an observable that emits the whole
 * list once and then completes. Each card pairs an image resource name with localized header and
 * body strings.
 */
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using SyvaTro.DrivingRangeApp.Interfaces;
using SyvaTro.DrivingRangeApp.ViewModels.MainScreen;
using SyvaTro.DrivingRangeApp.Resources;
using System.Reactive.Linq;

namespace SyvaTro.DrivingRangeApp.Repositories
{
    public class WhatsNewRepository : IWhatsNewRepository
    {
        private readonly IFeatureToggles _featureToggles;

        public WhatsNewRepository(IFeatureToggles featureToggles)
        {
            _featureToggles = featureToggles;
        }

        /// <summary>
        /// A false flag gives the startup set, which can be empty, and a true flag gives the full
        /// settings set.
        /// </summary>
        public IObservable<IEnumerable<InfoCard>> GetWhatsNewCards(bool isFromSettings)
        {
            if (isFromSettings == false)
            {
                return GetStartupWhatsNewCards();
            }

            return GetSettingsWhatsNewCards();
        }

        private IObservable<IEnumerable<InfoCard>> GetStartupWhatsNewCards() 
        {
            // Stays empty when neither branch matches, such as a later launch of an already seen
            // version with friends enabled, so the observable then emits an empty list.
            List<InfoCard> infoCards = new List<InfoCard>();

            // The five general cards win on a first install even when friends is enabled, and on
            // every launch while friends is disabled.
            if (VersionTracking.IsFirstLaunchEver || _featureToggles.IsFriendsEnabled() == false)
            {
                infoCards = new List<InfoCard>
                {
                    new InfoCard("new_logo_card_image", Strings.WhatsNewBetterGolfHeader, Strings.WhatsNewBetterGolfBody),
                    new InfoCard("new_profile_card_image", Strings.WhatsNewAllProfileHeader,
                        Strings.WhatsNewAllProfileBody),
                    new InfoCard("new_activities_card_image", Strings.WhatsNewActivitiesHeader,
                        Strings.WhatsNewActivitiesBody),
                    new InfoCard("new_reports_card_image", Strings.WhatsNewReportsHeader, Strings.WhatsNewReportsBody),
                    new InfoCard("new_quick_connect_card_image", Strings.WhatsNewConnectHeader,
                        Strings.WhatsNewConnectBody)
                };
            }
            else if (VersionTracking.IsFirstLaunchForCurrentVersion && _featureToggles.IsFriendsEnabled())
            {
                // Reached only on the first launch of a new version of an already installed app
                // with friends enabled, and shows just the three social cards.
                infoCards = new List<InfoCard>
                {
                    new InfoCard("image_onboarding_friends", Strings.WhatsNew_Friends_Title,
                        Strings.WhatsNew_Friends_Description),
                    new InfoCard("image_onboarding_privacy_settings", Strings.WhatsNew_Privacy_Title,
                        Strings.WhatsNew_Privacy_Description),
                    new InfoCard("image_onboarding_ghost_rounds", Strings.WhatsNew_GhostRounds_Title,
                        Strings.WhatsNew_GhostRounds_Description),
                };
            }

            // ToObservable followed by ToList gathers the items back into one list, so subscribers
            // get a single emission and then completion.
            return infoCards.ToObservable().ToList();
        }

        private IObservable<IEnumerable<InfoCard>> GetSettingsWhatsNewCards()
        {
            // The settings path ignores version tracking, so it always starts with the same five
            // general cards.
            var infoCards = new List<InfoCard>
            {
                new InfoCard("new_logo_card_image", Strings.WhatsNewBetterGolfHeader, Strings.WhatsNewBetterGolfBody),
                new InfoCard("new_profile_card_image", Strings.WhatsNewAllProfileHeader,
                    Strings.WhatsNewAllProfileBody),
                new InfoCard("new_activities_card_image", Strings.WhatsNewActivitiesHeader,
                    Strings.WhatsNewActivitiesBody),
                new InfoCard("new_reports_card_image", Strings.WhatsNewReportsHeader, Strings.WhatsNewReportsBody),
                new InfoCard("new_quick_connect_card_image", Strings.WhatsNewConnectHeader,
                    Strings.WhatsNewConnectBody)
            };

            if (_featureToggles.IsFriendsEnabled())
            {
                var socialInfoCards = new List<InfoCard>
                {
                    new InfoCard("image_onboarding_friends", Strings.WhatsNew_Friends_Title,
                        Strings.WhatsNew_Friends_Description),
                    new InfoCard("image_onboarding_privacy_settings", Strings.WhatsNew_Privacy_Title,
                        Strings.WhatsNew_Privacy_Description),
                    new InfoCard("image_onboarding_ghost_rounds", Strings.WhatsNew_GhostRounds_Title,
                        Strings.WhatsNew_GhostRounds_Description)
                };
                // Index 4 puts the social cards after the reports card and before the quick
                // connect card, giving eight cards in total: logo, profile, activities, reports,
                // friends, privacy, ghost rounds, connect.
                infoCards.InsertRange(4, socialInfoCards);
            }

            return infoCards.ToObservable().ToList();
        }
    }
}
