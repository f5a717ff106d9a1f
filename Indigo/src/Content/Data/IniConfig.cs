using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;

namespace Indigo.Content.Data {

    /// <summary>
    /// Manages an INI file. It's generally fairly straight-forward; however,
    /// it uses regular expressions to capture groups and discern between them and values.
    /// </summary>
    public class IniConfig : Config {

        private static Regex Section = new Regex(@"(?<=^\s*\[)(?<SectionName>[^\]]+)(?=\])");
        /// <summary>
        /// Requires exactly one whitespace on each side of "=", matching what Write emits; "a=b" is
        /// not recognised, and the key keeps no trailing space.
        /// </summary>
        private static Regex KeyValue = new Regex(@"(?<Key>[^=]+)\s=\s(?<Value>.*)");

        protected internal override void Read(string filename) {
            var structure = new Dictionary<string, string>();

            // manually read in a method so we can dissect the lines
            var input = Library.GetText(filename);

            // "cfg" has special meaning here
            var lines = Regex.Split(input, Environment.NewLine);
            var currentSection = string.Empty;
            foreach (var line in lines) {
                Match match = Section.Match(line);
                if (match.Success) {
                    currentSection = match.Groups["SectionName"].Value;

                    // The continue skips nothing, since the section line ends the loop body
                    // anyway.
                    if (currentSection != "cfg")
                        continue;
                } else {
                    match = KeyValue.Match(line);
                    if (match.Success) {
                        string key = match.Groups["Key"].Value;
                        string value = match.Groups["Value"].Value;
                        // Keys are collected regardless of section, so a later duplicate key
                        // overwrites an earlier one.
                        structure[key] = value;
                    }
                }
            }

            // Throws KeyNotFoundException for keys absent from the file, which ReadProperties
            // catches and replaces with the default.
            ReadProperties((name) => structure[name]);
        }

        /// <summary>
        /// Does the meat and bones of actually writing this object to an INI file.
        /// In fact, lots of what is done within Config is for factoring out the INI-style behavior.
        /// </summary>
        protected internal override void Write(string filename) {
            var sb = new StringBuilder("[cfg]");
            sb.AppendLine();

            var nameValue = new Config.PropertyWriter((name, value) => {
                sb.Append(name);
                sb.Append(" = ");
                sb.Append(value);
                sb.AppendLine();
            });

            var commentWrite = new Config.CommentWriter(message => {
                sb.AppendLine();
                sb.Append("; ");
                sb.Append(message);
                sb.AppendLine();
            });

            WriteProperties(nameValue, commentWrite);
            
            var directory = Path.GetDirectoryName(filename);
            // A bare filename has no directory part, so nothing is created for it.
            if (!string.IsNullOrWhiteSpace(directory))
                Directory.CreateDirectory(directory);
            File.WriteAllText(filename, sb.ToString());
        }

    }
}
