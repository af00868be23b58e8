using System;

namespace System.Diagnostics.CodeAnalysis
{
    /// <summary>
    /// Specifies that the members specified by 'member' or 'members' are not null.
    /// When the attributed member returns, those members are guaranteed not to be null.
    /// </summary>
    [AttributeUsage(
        AttributeTargets.Method | AttributeTargets.Property,
        AllowMultiple = true)]
    public sealed class MemberNotNullAttribute : Attribute
    {
        /// <summary>
        /// Initializes the attribute with the list of field and property members.
        /// </summary>
        /// <param name="members">The list of field and property members that are guaranteed not to be null.</param>
        public MemberNotNullAttribute(params string[] members)
        { }

        /// <summary>
        /// Initializes the attribute with a field or property member.
        /// </summary>
        /// <param name="member">The field or property member that is guaranteed not to be null.</param>
        public MemberNotNullAttribute(string member)
        { }
    }
}
