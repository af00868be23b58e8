/*
 * Pairs a partner with the account's consents for it.
 */
using System.Collections.Generic;
using System.Linq;
using SyvaTro.Api.Range.Abstractions.Models.Facility;

namespace SyvaTro.Api.Range.Abstractions.Models.Account
{
    public class AccountPartner
    {
        public Partner Partner { get; set; }
        public IEnumerable<AccountConsent> Consents { get; set; }

        /// <summary>
        /// Gives, for example, PKey: abc C: [x;y] for partner key abc and consent keys x and y.
        /// </summary>
        public override string ToString()
        {
            return "PKey: " + Partner.Key + " C: [" + string.Join(";", Consents.Select(c => c.Key)) + "]";
        }
    }
}
