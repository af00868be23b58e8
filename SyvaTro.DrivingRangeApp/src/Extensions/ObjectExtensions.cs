using System;

namespace SyvaTro.DrivingRangeApp.Extensions
{
    public static class ObjectExtensions
    {
        /// <summary>
        /// if object implement IDialposable it will be disposed and return true.
        /// if object is null or not implement IDialposable returns false.
        /// </summary>
        /// <param name="object">the object </param>
        /// <param name="assignNullAfterDispose">should the object be assigned to null after the dipose</param>
        public static bool TryToDispose(this object @object, bool assignNullAfterDispose = false)
        {
            // Returns true only when Dispose ran without throwing.
            if (@object is null)
            {
                return false;
            }
            try
            {
                if (@object is IDisposable dispose)
                {
                    dispose.Dispose();
                    return true;
                }
            }
            catch (ObjectDisposedException)
            {
                return false;
            }

            if (assignNullAfterDispose)
            {
                // This clears only the local parameter; the caller's variable keeps its reference.
                @object = null;
            }

            return false;
        }
    }
}
