/*
 * ITitleProvider looks up a title by property name, along with a culture-specific translation of
 * it. ITitleService adds a settable indexer, which hides the read-only one through new, and a list
 * of providers. Formatting fills that list with one resource-manager provider.
 */
using System.Collections.Generic;

namespace SyvaTro.Api.Measures {
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords",
        MessageId = "Provider", Justification = "Makes most sense of namespace in this context.")]
    public interface ITitleProvider {
        string this[string propertyName] { get; }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1",
            Justification = "CultureInfo cannot be null.")]
        string TranslatedTitle(string propertyName, System.Globalization.CultureInfo cultureInfo);
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords",
        MessageId = "Provider", Justification = "Makes most sense of namespace in this context.")]
    public interface ITitleService : ITitleProvider {
        /// <summary>
        /// Callers that hold only an ITitleProvider reference see the getter alone; setting a title
        /// needs the ITitleService type.
        /// </summary>
        new string this[string propertyName] { get; set; }

        List<ITitleProvider> Providers { get; }
    }
}
