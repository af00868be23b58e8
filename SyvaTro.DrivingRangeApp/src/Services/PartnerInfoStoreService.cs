/*
 * Keeps per-partner sponsor-logo display state as a JSON list in one file. Get reads the file and
 * finds the entry for a partner. CreateOrUpdate adds or advances that entry in memory, and
 * CreateOrUpdateAndSave writes the whole list back. Remove deletes the file.
 */
using System;
using System.Collections.Generic;
using System.IO.Abstractions;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SyvaTro.Api.Range.Abstractions.Models.Facility;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Services.Interfaces;

namespace SyvaTro.DrivingRangeApp.Services
{
    public class PartnerInfoStoreService : IPartnerInfoStoreService
    {
        private readonly IFileSystem _fileSystem;

        public PartnerInfoStoreService(IFileSystem fileSystem)
        {
            _fileSystem = fileSystem;
        }

        /// <summary>
        /// Every read, write and delete in this class uses this path, so changing it points the
        /// whole store at another file.
        /// </summary>
        public string FilePath { get; set; } = FilePaths.PartnerInfoStoreFilePath;

        /// <summary>
        /// Both list and entry are null when the file is missing, blank or holds JSON null. The
        /// list can be non-null while the entry is null if no item matches the partner id.
        /// </summary>
        public PartnerInfoStoreParameter Get(Partner partner)
        {
            var partnerId = GetPartnerId(partner);
            PartnerInfoStore partnerInfoStore = null;
            List<PartnerInfoStore> partnerInfoStoreList = null;
            if (_fileSystem.File.Exists(FilePath))
            {
                var partnerInfoStoreJsonText = _fileSystem.File.ReadAllText(FilePath);
                if (!string.IsNullOrWhiteSpace(partnerInfoStoreJsonText))
                {
                    partnerInfoStoreList = JsonConvert.DeserializeObject<List<PartnerInfoStore>>(partnerInfoStoreJsonText);
                    if (partnerInfoStoreList != null)
                    {
                        partnerInfoStore = partnerInfoStoreList.FirstOrDefault(item => item.PartnerId == partnerId);
                    }
                }
            }

            return new PartnerInfoStoreParameter
            {
                PartnerInfoStore = partnerInfoStore,
                PartnerInfoStoreList = partnerInfoStoreList,
                PartnerId = partnerId
            };
        }

        /// <summary>
        /// Does not save anything. Each call raises the count and pushes the next date out: the
        /// first call gives now plus one month and the second now plus two. The third makes the
        /// count 3, above 2, so the date becomes DateTime.MaxValue. Passing dontShowAgain jumps
        /// straight to count 3 and MaxValue.
        /// </summary>
        public List<PartnerInfoStore> CreateOrUpdate(Partner partner, bool dontShowAgain)
        {
            var partnerInfoStoreParameter = Get(partner);
            if (partnerInfoStoreParameter.PartnerInfoStoreList == null)
            {
                partnerInfoStoreParameter.PartnerInfoStoreList = new List<PartnerInfoStore>();
            }

            if (partnerInfoStoreParameter.PartnerInfoStore == null)
            {
                partnerInfoStoreParameter.PartnerInfoStore = new PartnerInfoStore
                {
                    PartnerId = partnerInfoStoreParameter.PartnerId
                };

                partnerInfoStoreParameter.PartnerInfoStoreList.Add(partnerInfoStoreParameter.PartnerInfoStore);
            }

            partnerInfoStoreParameter.PartnerInfoStore.ShowSponsorLogoCount += 1;
            if (partnerInfoStoreParameter.PartnerInfoStore.ShowSponsorLogoCount > 2)
            {
                partnerInfoStoreParameter.PartnerInfoStore.ShowSponsorLogoDate = DateTime.MaxValue;
            }
            else
            {
                // The count doubles as the month offset and uses local time from DateTime.Now.
                partnerInfoStoreParameter.PartnerInfoStore.ShowSponsorLogoDate = DateTime.Now.AddMonths(partnerInfoStoreParameter.PartnerInfoStore.ShowSponsorLogoCount);
            }

            if (dontShowAgain)
            {
                partnerInfoStoreParameter.PartnerInfoStore.ShowSponsorLogoCount = 3;
                partnerInfoStoreParameter.PartnerInfoStore.ShowSponsorLogoDate = DateTime.MaxValue;
            }

            return partnerInfoStoreParameter.PartnerInfoStoreList;
        }

        /// <summary>
        /// Overwrites the file with the full list, entries for other partners included.
        /// </summary>
        private void Save(List<PartnerInfoStore> partnerInfoStoreList)
        {
            var jsonText = JsonConvert.SerializeObject(partnerInfoStoreList);
            _fileSystem.File.WriteAllText(FilePath, jsonText);
        }

        public void CreateOrUpdateAndSave(Partner partner, bool dontShowAgain)
        {
            var partnerInfoStoreList = CreateOrUpdate(partner, dontShowAgain);
            Save(partnerInfoStoreList);
        }

        public void Remove()
        {
            if (_fileSystem.File.Exists(FilePath))
            {
                _fileSystem.File.Delete(FilePath);
            }
        }

        /// <summary>
        /// Prefers PartnerId and falls back to Id when PartnerId is null or empty; a null partner
        /// throws on member access.
        /// </summary>
        private string GetPartnerId(Partner partner)
        {
            var partnerId = string.Empty;
            if (!string.IsNullOrEmpty(partner.PartnerId))
            {
                partnerId = partner.PartnerId;
            }
            else
            {
                partnerId = partner.Id;
            }

            return partnerId;
        }
    }

    /// <summary>
    /// Shape of one entry as serialized to the JSON file.
    /// </summary>
    public class PartnerInfoStore
    {
        public string PartnerId { get; set; }

        public DateTime ShowSponsorLogoDate { get; set; }

        public int ShowSponsorLogoCount { get; set; }
    }

    /// <summary>
    /// Carries Get's result, the parsed list, the matched entry and the resolved id, into
    /// CreateOrUpdate.
    /// </summary>
    public class PartnerInfoStoreParameter
    {
        public List<PartnerInfoStore> PartnerInfoStoreList { get; set; }

        public PartnerInfoStore PartnerInfoStore { get; set; }

        public string PartnerId { get; set; }
    }
}
