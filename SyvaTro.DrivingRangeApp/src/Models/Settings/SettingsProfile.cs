/*
 * Editable copy of an account profile for the settings screens, mapped to and from the API Profile
 * type. UpdateFromProfile copies the fields in, taking Sub as Id and reading null marketing
 * consents as false. ToProfile builds a new Profile from the current values. Neither mapping
 * touches PictureETag or PicturePath, so they survive an update and are not sent back.
 */
using System;
using SyvaTro.Api.Range.Abstractions.Models.Account;

namespace SyvaTro.DrivingRangeApp.Models.Settings
{
    public class SettingsProfile
    {
        public string Id { get; set; }

        public DateTime? Birthdate { get; set; }

        public string EmailAddress { get; set; }

        public string FirstName { get; set; }

        public double? Handicap { get; set; }

        public string LastName { get; set; }

        public string Nickname { get; set; }

        public string Gender { get; set; }

        public string PictureUrl { get; set; }

        public string PictureETag { get; set; }

        public string PicturePath { get; set; }

        public bool AcceptedMarketingConsent { get; set; }

        public bool AcceptedFacilityMarketingConsent { get; set; }

        /// <summary>
        /// A null profile throws on the first field access. Fields are overwritten in place, so a
        /// null in the profile clears the local value.
        /// </summary>
        public void UpdateFromProfile(Profile profile)
        {
            Id = profile.Sub;
            Birthdate = profile.Birthdate;
            EmailAddress = profile.EmailAddress;
            FirstName = profile.FirstName;
            Handicap = profile.Handicap;
            LastName = profile.LastName;
            Nickname = profile.Nickname;
            Gender = profile.Gender;
            PictureUrl = profile.PictureUrl;
            AcceptedMarketingConsent = profile.AcceptedMarketingConsent.GetValueOrDefault();
            AcceptedFacilityMarketingConsent = profile.AcceptedFacilityMarketingConsent.GetValueOrDefault();
        }

        public Profile ToProfile()
        {
            var profile = new Profile
            {
                Sub = Id,
                EmailAddress = EmailAddress,
                FirstName = FirstName,
                Handicap = Handicap,
                LastName = LastName,
                Nickname = Nickname,
                Gender = Gender,
                PictureUrl = PictureUrl,
                AcceptedMarketingConsent = AcceptedMarketingConsent,
                AcceptedFacilityMarketingConsent = AcceptedFacilityMarketingConsent,
            };

            // Birthdate is assigned only when present, so the Profile keeps its own default
            // otherwise.
            if (Birthdate.HasValue)
            {
                profile.Birthdate = Birthdate.Value;
            }
            
            return profile;
        }

        public SettingsProfile() { }

        /// <summary>
        /// Same as creating an empty instance and then calling UpdateFromProfile.
        /// </summary>
        public SettingsProfile(Profile profile)
        {
            UpdateFromProfile(profile);
        }
    }
}
