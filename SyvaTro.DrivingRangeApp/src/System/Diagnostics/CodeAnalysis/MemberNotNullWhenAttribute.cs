using System;

namespace System.Diagnostics.CodeAnalysis
{
    /// <summary>
    /// Specifies that the members specified by 'member' or 'members' are not null.
    /// When the attributed member returns either a <see cref="bool"/> value of the
    /// same value as <paramref name="when"/> or throws an exception, those members
    /// are guaranteed not to be null.
    /// </summary>
    [AttributeUsage(
    AttributeTargets.Method | AttributeTargets.Property,
    AllowMultiple = true)]
    public sealed class MemberNotNullWhenAttribute : Attribute
    {
        /// <summary>
        /// Initializes the attribute.
        /// </summary>
        /// <param name="when">The return value condition.</param>
        /// <param name="members">The list of field and property members that are guaranteed not to be null.</param>
        public MemberNotNullWhenAttribute(bool @when, params string[] members)
        { }

        /// <summary>
        /// Initializes the attribute, with a field or property member.
        /// </summary>
        /// <param name="when">The return value condition.</param>
        /// <param name="member">The field or property member that is guaranteed not to be null.</param>
        public MemberNotNullWhenAttribute(bool @when, string member)
        { }
    }
}
