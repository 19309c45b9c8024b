/*
 * Extension parsers that return Guid.Empty or 0 in place of an exception when parsing fails or the
 * text is null. For example, "12a" gives 0.
 */
using System;

namespace CeaseFireLibrary
{
    public static class GenericConversion
    {
        public static Guid ConvertToGUID(this string value)
        {
            Guid result;
            return Guid.TryParse(value, out result) ? result : Guid.Empty;
        }

        public static int ConvertToInt32(this string value)
        {
            int result;
            return int.TryParse(value, out result) ? result : 0;
        }
    }
}
