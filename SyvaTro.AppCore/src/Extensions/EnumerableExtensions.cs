using System.Collections.Generic;

namespace SyvaTro.AppCore.Extensions
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// Generates a sequence of integral numbers within a specified range.
        /// </summary>
        /// <param name="from">The value of the first integer in the sequence.</param>
        /// <param name="to">The bound at which the sequence stops; it is not included.</param>
        /// <param name="step">The step at which to increase to</param>
        public static IEnumerable<int> To(this int from, int to, int step = 1)
        {
            if (step == 0)
                throw new System.ArgumentOutOfRangeException(nameof(step), "step cannot be zero");

            // The loop continues while the direction of step still points toward to. For example,
            // 0.To(10, 3) yields 0, 3, 6, 9, and 5.To(0, -2) yields 5, 3, 1; a step pointing away
            // from to yields nothing.
            while (!(step > 0 ^ from < to) && from != to)
            {
                yield return from;
                from += step;
            }
        }
    }
}
