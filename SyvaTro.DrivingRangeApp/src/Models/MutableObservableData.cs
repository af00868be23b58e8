namespace SyvaTro.DrivingRangeApp.Models
{
	/// <summary>
	/// Specifies a provider for notifications that notify clients that a property value has changed.
	/// </summary>
	/// <typeparam name="T">any child</typeparam>
	public class MutableObservableData<T> : ObservableData<T>
	{
		public MutableObservableData()
		{
		}

		public MutableObservableData(T value) : base(value)
		{
		}

		/// <summary>
		/// Makes the protected PostValue and RestoreLastData of the base class callable from
		/// outside.
		/// </summary>
		public void PostValue(T value)
		{
			base.PostValue(value);
		}

		public void RestoreLastData()
		{
			base.RestoreLastData();
		}
	}
}
