using System;

namespace Util.Collections
{
    /// <summary>
    /// 此类用来简化Enum掉用
    /// </summary>
    public class EnumHelper
    {
        /// <summary>
        /// call for enum circulation
        /// </summary>
        /// <typeparam name="T">enum type</typeparam>
        ///
        /// How to Use :
        /// EnumHelper.ForEachEnum<T>((a) =>
        /// {
        ///     //Hold the element
        ///     //Do sonething according to element
        /// });
        public static void ForEachEnum<T>(Action<T> callback)
        {
            // Checked first so a non-enum type fails with its name in the message instead of
            // inside Enum.GetValues.
            if (typeof(T).IsEnum == false)
            {
                throw new Exception(string.Format("{0} is not an enum Type", typeof(T).Name));
            }

            // One entry per named constant, so two names sharing a value yield that value twice.
            foreach (T each in Enum.GetValues(typeof(T)))
            {
                callback(each);
            }
        }

        /// <summary>
        /// get enum values from Enum by string
        /// </summary>
        /// <typeparam name="T">enum type</typeparam>
        /// <param name="val">the name of enum</param>
        public static T StringToEnum<T>(string val)
        {
            // Enum.Parse also accepts numeric strings and comma-separated flag names. It throws on
            // null, empty or unknown names.
            return (T)Enum.Parse(typeof(T), val);
        }

        /// <summary>
        /// get enum values with out sensitivities 大小写
        /// </summary>
        /// <typeparam name="T">enum type</typeparam>
        public static T StringToEnum<T>(string val, bool ignoreCase)
        {
            return (T)Enum.Parse(typeof(T), val, ignoreCase);
        }

        /// <summary>
        /// get the name of current enum values
        /// </summary>
        public static string EnumToString<T>(T val)
        {
            // Returns null when val matches no named constant.
            return Enum.GetName(typeof(T), val);
        }
    }
}
