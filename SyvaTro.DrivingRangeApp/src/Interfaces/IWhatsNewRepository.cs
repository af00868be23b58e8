/*
 * Supplies What's New info cards as an observable. A flag tells whether the request comes from
 * settings.
 */
using System.Collections.Generic;
using SyvaTro.DrivingRangeApp.ViewModels.MainScreen;

namespace SyvaTro.DrivingRangeApp.Interfaces
{
    public interface IWhatsNewRepository
    {
        System.IObservable<IEnumerable<InfoCard>> GetWhatsNewCards(bool isFromSettings);
    }
}
