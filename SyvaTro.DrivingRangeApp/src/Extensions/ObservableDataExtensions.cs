/*
 * Reads the current value, passes it to the block, and posts the block's result back. The read and
 * the post are separate steps, not one atomic update.
 */
using SyvaTro.DrivingRangeApp.Models;

namespace SyvaTro.DrivingRangeApp.Extensions
{
    public static class ObservableDataExtensions
    {
        public static void Update<T>(this MutableObservableData<T> mutableObservableData,
            System.Func<T, T> block)
        {
            var newValue = block(mutableObservableData.Value);
            mutableObservableData.PostValue(newValue);
        }
    }
}
