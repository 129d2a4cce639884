/*
 * Enum helpers: an extension that reads a member's Description attribute, and a method that
 * returns all values of an enum type as a sorted list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Utils
{
    public static class EnumHelper
    {
        public static string GetDescription(this System.Enum enumeration)
        {
            // Looks up the field named by ToString. A value with no single named member, or a
            // member without a DescriptionAttribute, gives an empty string rather than the name.
            var members = enumeration.GetType().GetMember(enumeration.ToString());
            if (members != null && members.Length > 0)
            {
                object[] attribs = members[0].GetCustomAttributes(typeof(DescriptionAttribute), false);
                if (attribs != null && attribs.Length > 0)
                {
                    return ((DescriptionAttribute)attribs[0]).Description;
                }
            }
            return string.Empty;
        }

        public static List<T> GetValueList<T>()
        {
            Type t = typeof(T);
            List<T> list = new List<T>();
            var vals = Enum.GetValues(t);
            foreach (var item in vals)
            {
                list.Add((T)item);
            }
            // Sort orders enum values by their underlying numbers; a T that is not an enum makes
            // GetValues throw.
            list.Sort();
            return list;
        }
    }
}
