/*
 * Raised when sign-in fails, recording which OidcType flow failed and putting it in the message.
 * That value survives serialization.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using SyvaTro.DrivingRangeApp.ViewModels.Onboarding;

namespace SyvaTro.DrivingRangeApp.Exceptions
{
    [Serializable]
    public class SignInErrorException : Exception
    {
        public OidcType OidcType { get; }

        public SignInErrorException(OidcType type) : base($"Sign in error during {type}")
        {
            OidcType = type;
        }

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        private SignInErrorException(SerializationInfo info, StreamingContext context)
           : base(info, context)
        {
            // The enum is read back as text and parsed by name. It must use the same key that
            // GetObjectData writes.
            OidcType = Enum.Parse<OidcType>(info.GetString("OidcType"));
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("OidcType", OidcType);
            base.GetObjectData(info, context);
        }
    }
}
