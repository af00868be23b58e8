using System;
using System.Collections.Generic;

namespace SyvaTro.DrivingRangeApp.Models
{
	/// <summary>
	/// Holds the latest value of a state and hands each new value to its observers. An observer
	/// gets the current value when it starts observing, if one has been posted.
	/// </summary>
	/// <typeparam name="T">any child</typeparam>
	public class ObservableData<T>
	{
		private readonly List<Action<T>> _observers = new List<Action<T>>();
		private bool _hasValue;

		public ObservableData()
		{
		}

		public ObservableData(T value)
		{
			Value = value;
			_hasValue = true;
		}

		public T Value { get; private set; }

		public void Observe(Action<T> observer)
		{
			lock (_observers)
			{
				_observers.Add(observer);
			}

			if (_hasValue)
			{
				observer(Value);
			}
		}

		protected void PostValue(T value)
		{
			Value = value;
			_hasValue = true;
			Notify();
		}

		/// <summary>
		/// Hands the held value to the observers again.
		/// </summary>
		protected void RestoreLastData()
		{
			if (_hasValue)
			{
				Notify();
			}
		}

		private void Notify()
		{
			Action<T>[] observers;
			lock (_observers)
			{
				observers = _observers.ToArray();
			}

			foreach (var observer in observers)
			{
				observer(Value);
			}
		}
	}
}
