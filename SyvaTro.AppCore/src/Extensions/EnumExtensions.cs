/*
 * Converts enum members to and from display strings, using a member's DescriptionAttribute when it
 * has one and its name when it does not.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace SyvaTro.AppCore.Extensions
{
    public static class EnumExtensions
    {
        public static TEnum GetValueFromDescription<TEnum>(string description) where TEnum : System.Enum
        {
            var type = typeof(TEnum);
            foreach (var field in type.GetFields())
            {
                // A member that has a Description is matched by that text alone, never by its
                // name.
                if (Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute)) is DescriptionAttribute attribute)
                {
                    if (attribute.Description == description)
                        return (TEnum)field.GetValue(null);
                }
                else
                {
                    if (field.Name == description)
                        return (TEnum)field.GetValue(null);
                }
            }

            // An unmatched or null description yields default(TEnum), the zero value.
            return default(TEnum);
        }

        public static string GetDescription<TEnum>(this TEnum enumValue) where TEnum : System.Enum
        {
            // When the value is not a single named member (a combined flag or an undefined
            // number), ToString finds no member and the plain ToString text is returned.
            var member = typeof(TEnum).GetMember(enumValue.ToString());

            if (!member.Any())
                return enumValue.ToString();

            var attributes = member[0].GetCustomAttributes(typeof(DescriptionAttribute), false);

            if (!attributes.Any())
                return enumValue.ToString();

            return ((DescriptionAttribute)attributes[0]).Description;
        }
    }
}
