/*
 * Pass a value to a delegate inline. One Let returns the delegate's result, the other Let returns
 * the value itself, and Also returns nothing.
 */
using System;

namespace SyvaTro.DrivingRangeApp.Extensions
{
    public static class ScopingExtensions
    {
        public static R Let<T, R>(this T self, Func<T, R> block)
        {
            return block(self);
        }

        public static T Let<T>(this T self, Action<T> block)
        {
            block(self);

            return self;
        }

        public static void Also<T>(this T self, Action<T> block)
        {
            block(self);
        }
    }
}
