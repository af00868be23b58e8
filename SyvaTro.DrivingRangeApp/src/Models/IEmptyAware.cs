using System.ComponentModel;

namespace SyvaTro.DrivingRangeApp.Models
{
	/// <summary>
	/// Should be implemented in the INotifyPropertyChanged implementor so users can check if the data is empty.
	/// Useful for views to check if the data is empty, dependent on %Empty% data
	/// </summary>
	public interface IEmptyAware
	{
		/// <summary>
		/// Is the data empty.
		/// </summary>
		bool IsEmpty { get; }

		/// <summary>
		/// Field that represents that there is no match for this specific data
		/// </summary>
		public static INotifyPropertyChanged Empty { get; } = null;
	}
}
