/*
 * Maps enum members to and from their DescriptionAttribute text by reflecting over the enum's
 * fields. A member without the attribute stands for itself by its name when one value is read or
 * looked up. It adds nothing when all descriptions are listed.
 */
namespace VALVINEX.Common.Utils.LicenseChecking.Helper
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Reflection;

    public static class EnumHelper
    {
        public static string GetEnumDescription( Enum value )
        {
            if (value == null)
            {
                return null;
            }

            // The field is found by the ToString() text, which names only a single defined member.
            // A combined flags value or an undefined number has no such field, so the method
            // returns null.
            FieldInfo field = value.GetType().GetField( value.ToString() );

            if (field == null)
            {
                return null;
            }

            // Only the first DescriptionAttribute is used.
            DescriptionAttribute[] attributes = (DescriptionAttribute[])field.GetCustomAttributes( typeof (DescriptionAttribute), false ); 

            if (attributes.Length == 0)
            {
                return value.ToString();
            }

            return attributes[0].Description;
        }

        public static IEnumerable<string> GetDescriptions( Type type )
        {
            var descriptions = new List<string>();
            var names = Enum.GetNames(type);
            // Members without a Description are skipped, so the list can be shorter than
            // Enum.GetNames(type). A non-enum type already fails in Enum.GetNames with
            // ArgumentException.
            foreach( DescriptionAttribute description in names.Select(type.GetField)
                .Select(field => field.GetCustomAttributes( typeof( DescriptionAttribute ), true ))
                .SelectMany(attributes => attributes.Cast<DescriptionAttribute>()) )
            {
                descriptions.Add( description.Description );
            }

            return descriptions;
        }

        public static T GetValueFromDescription<T>( string description )
        {
            Type type = typeof(T);
            if( !type.IsEnum )
            {
                throw new InvalidOperationException();
            }

            // The first matching field wins, and the comparison is exact and case-sensitive. A
            // described member matches only its description, so for LicensePeriodMultiplier
            // "Day(s)" returns Days, while "Days" reaches the ArgumentException below.
            foreach( FieldInfo field in type.GetFields() )
            {
                if( Attribute.GetCustomAttribute( field, typeof(DescriptionAttribute) ) is DescriptionAttribute attribute )
                {
                    if( attribute.Description == description )
                    {
                        return (T)field.GetValue( null );
                    }
                }
                else
                {
                    if( field.Name == description )
                    {
                        return (T)field.GetValue(null);
                    }
                }
            }

            throw new ArgumentException("Not found.", nameof(description));
        }
    }
}
