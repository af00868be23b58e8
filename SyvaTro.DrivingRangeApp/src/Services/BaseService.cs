/*
 * Gives derived services one shared asynchronous retry policy for transient network failures. The
 * constructor builds it once per instance, and subclasses reach it through a protected property.
 */
using System;
using MvvmCross.ViewModels;
using Polly;
using Polly.Retry;
using SyvaTro.Api.Range.Abstractions.Extensions;

namespace SyvaTro.DrivingRangeApp.Services
{
    public abstract class BaseService : MvxNotifyPropertyChanged
    {
        #region Properties

        protected AsyncRetryPolicy DefaultRetryPolicy { get; }

        #endregion

        #region Constructors

        protected BaseService()
        {
            // Retries up to three times, waiting 1.5^attempt seconds: 1.5, 2.25 and 3.375 s. The
            // Java unknown-host exception is matched by its full type name.
            DefaultRetryPolicy = Policy
                .Handle<ApiTimeoutException>()
                .Or<System.Net.WebException>()
                .Or<System.Net.Http.HttpRequestException>()
                .Or<Exception>(ex => ex.GetType().FullName == "Java.Net.UnknownHostException")
                .WaitAndRetryAsync(3, retryAttempt => TimeSpan.FromSeconds(Math.Pow(1.5, retryAttempt)));
        }

        #endregion
    }
}
