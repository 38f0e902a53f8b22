/*
 * Turns an enum type into ListItem entries, one per declared value. Each entry pairs the value as
 * an int with either its name or its display name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto;

namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Helpers
{
    public static class DictionaryHelper
    {
        public static IEnumerable<ListItem> GetEnumListItems<TEnum>() where TEnum : Enum
        {
            // Enum.GetValues yields one entry per declared name, so two names sharing a value give
            // two items with the same number and the same ToString text. Convert.ToInt32 throws
            // OverflowException for a long-backed value outside the int range.
            return Enum.GetValues(typeof(TEnum)).Cast<TEnum>().Select(e => new ListItem(Convert.ToInt32(e), e.ToString()));
        }

        /// <summary>
        /// Name is the value's [Display(Name)], or its name when it has none.
        /// </summary>
        public static IEnumerable<ListItem> GetEnumDisplayNameListItems<TEnum>() where TEnum : Enum
        {
            return Enum.GetValues(typeof(TEnum)).Cast<TEnum>().Select(e => new ListItem(Convert.ToInt32(e),
                typeof(TEnum).GetField(e.ToString())?.GetCustomAttribute<DisplayAttribute>()?.GetName() ?? e.ToString()));
        }
    }
}
