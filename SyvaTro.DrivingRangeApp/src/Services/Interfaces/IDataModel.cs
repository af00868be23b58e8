using System;

namespace SyvaTro.DrivingRangeApp.Services.Interfaces
{
    /// <summary>
    /// Represents a data model object (think: view model, just not with views. Or a view model without the INotifyPropertyChanged interface).
    /// Allows resuing the logic found in Models.DataModel.DataModel in a simpler manner.
    /// </summary>
    /// <typeparam name="T">The value type</typeparam>
    public interface IDataModel<out T> {
        /// <summary>
        /// The Observable from which to get the data
        /// </summary>
        IObservable<T> Model { get; }
    }
}
