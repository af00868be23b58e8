/*
 * Carries only a message for this device-disconnect case. The private constructor rebuilds it from
 * serialized data.
 */
using System;
using System.Runtime.Serialization;

namespace SyvaTro.DrivingRangeApp.Exceptions
{
   [Serializable]
   public sealed class RunningOnAnotherDeviceButDisconnectOnThisDeviceException : Exception
   {
      public RunningOnAnotherDeviceButDisconnectOnThisDeviceException(string message) : base(message)
      { }

      private RunningOnAnotherDeviceButDisconnectOnThisDeviceException(SerializationInfo info, StreamingContext context) : base(info, context)
      {
      }
   }
}
