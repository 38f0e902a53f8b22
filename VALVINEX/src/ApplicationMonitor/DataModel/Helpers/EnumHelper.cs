using System;
using System.ComponentModel;
using System.Reflection;

namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Helpers
{
    public static class EnumHelper
    {
        /// <summary>
        /// The value's [Description], or its name when it has none.
        /// </summary>
        public static string GetEnumDescription(Enum value)
        {
            return value.GetType().GetField(value.ToString())?.GetCustomAttribute<DescriptionAttribute>()?.Description ?? value.ToString();
        }
    }
}
