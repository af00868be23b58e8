/*
 * Averages the most recent values in a fixed-size circular buffer, dividing by the number of
 * values seen until the buffer fills.
 */
namespace SyvaTro.Graphics3D
{
	internal class RunningAverage
	{
		private readonly double[] _buffer;
		private int _index;
		private bool _bufferFull;
		private double _sum;

		public RunningAverage(int size)
		{
			_buffer = new double[size];
		}

		/// <summary>
		/// With size 3, adding 2, 4, 6 and 8 returns 2, 3, 4 and 6.
		/// </summary>
		public double AddValue(double value)
		{
			if (_bufferFull)
				_sum -= _buffer[_index];

			_sum += value;
			_buffer[_index] = value;
			_index++;

			if (_index >= _buffer.Length)
			{
				_bufferFull = true;
				_index = 0;
			}

			if (_bufferFull)
				return _sum / _buffer.Length;
			
			return _sum / _index;
		}
	}
}
