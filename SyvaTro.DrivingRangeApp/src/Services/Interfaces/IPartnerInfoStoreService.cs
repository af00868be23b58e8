using System.Collections.Generic;
using SyvaTro.Api.Range.Abstractions.Models.Facility;

namespace SyvaTro.DrivingRangeApp.Services.Interfaces
{
    /// <summary>
    /// Remembers per partner whether the user chose not to see partner info again, stored as a JSON
    /// file at FilePath.
    /// </summary>
    public interface IPartnerInfoStoreService
    {
        /// <summary>
        /// file path must be set with a file path for persistence
        /// </summary>
        public string FilePath { get; set; }

        /// <summary>
        /// Get parameter from json file
        /// </summary>
        /// <param name="partner">partner to get id from</param>
        /// <returns>parameter or null</returns>
        public PartnerInfoStoreParameter Get(Partner partner);

        /// <summary>
        /// Create or update a partner info json parameter. Saving is up to you use CreateOrUpdateAndSave for saving.
        /// </summary>
        /// <param name="partner">partner entity to update with id</param>
        /// <param name="dontShowAgain">value to update</param>
        /// <returns>the full list of partner store parameter</returns>
        public List<PartnerInfoStore> CreateOrUpdate(Partner partner, bool dontShowAgain);

        /// <summary>
        /// Create or update and save file to storage
        /// </summary>
        /// <param name="partner">partner entity to update with id</param>
        /// <param name="dontShowAgain">value to update</param>
        public void CreateOrUpdateAndSave(Partner partner, bool dontShowAgain);

        /// <summary>
        /// Removes the entire file
        /// </summary>
        public void Remove();
    }
}
