using System;
using System.Collections.Generic;
using System.Linq;
using Indigo.Inputs;
using System.Text.RegularExpressions;
using System.Reflection;

using Parser = System.Func<string, object>;

namespace Indigo.Content.Data {
    /// <summary>
    /// Helpers for converting structured configuration text to structured configuration data.
    /// Contains parsing features for text and littleawesome data types.
    /// </summary>
    internal static class ConfigParser {

        #region Fields

        private static Dictionary<Type, Parser> parsers;
        /// <summary>
        /// Requires the "#" or "0x" prefix and then hex digits alone, e.g. "0xFF" or "#FF8800FF", so a
        /// plain decimal such as "123456" is read as decimal.
        /// </summary>
        private static Regex HexInt = new Regex(@"^(?:#|0x)([0-9A-Fa-f]+)$");
        private static Type tEnum = typeof(Enum);

        #endregion

        /// <summary>
        /// Populate the parsers table with converstion tables for most primitive types.
        /// </summary>
        static ConfigParser() {
            parsers = new Dictionary<Type, Parser>();
            parsers[typeof(String)] = value => value;
            parsers[typeof(Single)] = value => Single.Parse(value);
            parsers[typeof(Double)] = value => Double.Parse(value);
            parsers[typeof(Boolean)] = value => Boolean.Parse(value);
            parsers[typeof(Int32)] = ParseInt;
            // Input types are parsed by their own classes; Gamepad.Button is written by
            // ConvertToString but has no parser here, so it is never read back.
            parsers[typeof(Keyboard.Key)] = Keyboard.Parse;
            parsers[typeof(Mouse.Button)] = Mouse.Parse;
        }

        /// <summary>
        /// Converts from the structured data to text.
        /// It's the best you'll get for Convert(To|From)String.
        /// 
        /// Does not handle all data types, but enough primitves and Inputs.
        /// </summary>
        /// <param name="member"></param>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static string ConvertToString(MemberInfo member, object obj) {
            if (obj is bool)
                return ((bool) obj ? "true" : "false");
            if (obj is Input) {
                if (obj is Keyboard.Key)
                    return String.Format("Keyboard.{0}", (obj as Keyboard.Key).Name);
                if (obj is Mouse.Button)
                    return String.Format("Mouse.{0}", (obj as Mouse.Button).Name);
                if (obj is Gamepad.Button)
                    return String.Format("Gamepad.{0}", (obj as Gamepad.Button).Name);
            }
            if (obj is int) {
                Config.Hex hex = GetAttr<Config.Hex>(member);
                if (hex != null) {
                    // Uppercase hex with the attribute's prefix, e.g. 255 with the default prefix
                    // becomes "0xFF", which ParseInt reads back.
                    return hex.Prefix + ((int)obj).ToString("X");
                }
            }
            if (obj is Enum)
                return Enum.GetName(obj.GetType(), obj);

            return Convert.ToString(obj);
        }

        /// <summary>
        /// Inverse of the ConvertToString method.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="valueType"></param>
        /// <returns></returns>
        public static object Parse(string value, Type valueType) {
            // Enums are handled before the lookup table because each enum is its own type and
            // cannot be keyed individually.
            if (tEnum.IsAssignableFrom(valueType)) return Enum.Parse(valueType, value);

            Parser parser = null;
            // Null tells the caller to leave the member unchanged rather than treating it as an
            // error.
            if (!parsers.TryGetValue(valueType, out parser))
                return null;

            return parser(value);
        }

        private static object ParseInt(string value) {
            if (HexInt.IsMatch(value)) {
                // Group 1 drops the "#" or "0x" prefix, which Int32.Parse with HexNumber would
                // otherwise reject.
                var hexValue = HexInt.Match(value).Groups[1].Value;
                return Int32.Parse(hexValue, System.Globalization.NumberStyles.HexNumber);
            }
            return Int32.Parse(value);
        }

        /// <summary>
        /// Retrieves the attribute of a particular type for a Config member, if any are present.
        /// </summary>
        public static T GetAttr<T>(MemberInfo member) where T : Attribute {
            var attrs = member.GetCustomAttributes(typeof(T), true);
            // Only the first matching attribute is used, inherited ones included.
            return attrs.Length == 0 ? null : (attrs[0] as T);
        }

    }

}
