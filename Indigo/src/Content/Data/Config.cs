using System.Collections.Generic;
using System;
using System.Reflection;

namespace Indigo.Content.Data {

    /// <summary>
    /// Contains data in some configuration for an application.
    /// </summary>
    public class Config {

        #region Attributes

        /// <summary>
        /// Formats integral types values as hex when serializing, and also outputs the prefix
        /// when serialized (and is acceptable to be read).
        /// </summary>
        [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
        public class Hex : Attribute {
            public Hex(string prefix = "0x") {
                Prefix = prefix;
            }

            public string Prefix { get; protected set; }
        }

        /// <summary>
        /// When a file is written, properties tagged with this atttribute are not emitted.
        /// For INI files at least, the setting simply does not appear and defaults to its constructed value.
        /// </summary>
        [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
        public class Ignore : Attribute {
        }

        /// <summary>
        /// Specifies a comment when this setting is converted.
        /// For INI files at least, comments are placed above the setting's name without any other separation.
        /// </summary>
        [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field)]
        public class Comment : Attribute {
            public Comment(string message) {
                Message = message;
            }

            public string Message { get; private set; }
        }

        /// <summary>
        /// Specifies a comment with all possible name values in the given enum.
        /// </summary>
        [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
        public class EnumComment : Attribute {
        }

        /// <summary>
        /// Sets the default value of this setting.
        ///
        /// When a config loads, the read settings and the messages defined in this class
        /// are written back to the file. This ensures that you always have a valid settings file.
        /// </summary>
        [AttributeUsage(AttributeTargets.Property)]
        public class Default : Attribute {
            public Default(object value) {
                Value = value;
            }

            public object Value { get; private set; }
        }

        #endregion

        #region Delegates

        protected delegate void CommentWriter(string message);
        protected delegate void PropertyWriter(string key, string value);

        #endregion

        private Dictionary<string, object> defaultValues;

        /// <summary>
        /// Public instance members only; static or non-public members are neither read nor written.
        /// </summary>
        private static BindingFlags flags = BindingFlags.Public | BindingFlags.Instance;
        /// <summary>
        /// Defaults are captured at construction, before any read, so they reflect the Default
        /// attributes and initializers rather than file contents.
        /// </summary>
        protected Config() {
            StoreDefaults();
        }

        /// <summary>
        /// Using ConvertTo, sets all the properties as defined by reading the stream as key-value pairs.
        /// </summary>
        /// <param name="getValueFromName"></param>
        protected void ReadProperties(Func<string, string> getValueFromName) {
            var tThis = GetType();
            var props = tThis.GetProperties(flags);
            var fields = tThis.GetFields(flags);
            foreach (var prop in props) {
                // Ignored members are never read, so they keep their constructed value regardless
                // of file contents; get-only ones cannot be set.
                if (prop.GetCustomAttributes(typeof (Ignore), true).Length > 0) continue;
                if (!prop.CanWrite) continue;
                try {
                    var valueStr = getValueFromName(prop.Name);
                    // Parse returns null for types it has no parser for; such members keep
                    // whatever value they already hold.
                    var value = ConfigParser.Parse(valueStr, prop.PropertyType);
                    if (value != null)
                        prop.SetValue(this, value, null);
                }
                catch (Exception) {
                    // A value that fails to parse, or a key missing from the file, falls back to
                    // the value captured by StoreDefaults, so one bad setting never aborts the
                    // whole read.
                    prop.SetValue(this, defaultValues[prop.Name], null);
                }
            }
            foreach(var field in fields) {
                if (field.GetCustomAttributes(typeof(Ignore), true).Length > 0) continue;
                try {
                    var valueStr = getValueFromName(field.Name);
                    var value = ConfigParser.Parse(valueStr, field.FieldType);
                    if (value != null)
                        field.SetValue(this, value);
                }
                catch (Exception) {
                    // Missing or unparsable fields revert to their constructed value, just as
                    // properties do.
                    field.SetValue(this, defaultValues[field.Name]);
                }
            }
        }

        /// <summary>
        /// Within the class deriving from Config, enumerate all the writable properties
        /// and invoke the PropertyWriter delegate.
        /// </summary>
        /// <param name="writeNameValuePair"></param>
        protected void WriteProperties(PropertyWriter writeNameValuePair, CommentWriter writeComment) {
            var tThis = GetType();
            var props = tThis.GetProperties(flags);
            foreach(var prop in props) {
                // Values are converted before WriteProperty checks Ignore, so ignored members are
                // still read through their getter here.
                var value = ConfigParser.ConvertToString(prop, prop.GetValue(this, null));
                WriteProperty(prop, prop.PropertyType, value, writeNameValuePair, writeComment);
            }
            var fields = tThis.GetFields(flags);
            foreach(var field in fields) {
                var value = ConfigParser.ConvertToString(field, field.GetValue(this));
                WriteProperty(field, field.FieldType, value, writeNameValuePair, writeComment);
            }
        }

        /// <summary>
        /// Write a given member to the file, also writing comments to remarks about it when desired.
        /// </summary>
        private void WriteProperty(MemberInfo property, Type propType, string value, PropertyWriter propWrite, CommentWriter commentWrite) {
            // ignore ignored
            if (ConfigParser.GetAttr<Ignore>(property) != null)
                return;

            // try writing comments before writing any property
            if (commentWrite != null) {
                Comment comment = ConfigParser.GetAttr<Comment>(property);
                if (comment != null)
                    commentWrite(comment.Message);

                // Enum names are listed only when the member also carries EnumComment, giving the
                // reader the accepted spellings.
                if (propType.IsEnum) {
                    var enumComment = ConfigParser.GetAttr<EnumComment>(property);
                    if (enumComment != null)
                        commentWrite(string.Join(", ", Enum.GetNames(propType)));
                }
            }

            // The member name is the key, so renaming a property or field orphans the value stored
            // under the old name.
            propWrite(property.Name, value);
        }

        /// <summary>
        /// Should a default value be given in an attribute, sets it here.
        /// </summary>
        private void StoreDefaults() {
            defaultValues = new Dictionary<string, object>();

            Type tThis = GetType();
            var props = tThis.GetProperties(flags);
            var fields = tThis.GetFields(flags);
            foreach (var prop in props) {
                if (ConfigParser.GetAttr<Ignore>(prop) != null)
                    continue;

                Default defaultValue = ConfigParser.GetAttr<Default>(prop);
                if (defaultValue != null) {
                    // The attribute value is applied only when its runtime type matches exactly; a
                    // Default(1) on a float property is silently skipped, because the boxed int is
                    // not a Single.
                    if (defaultValue.Value != null && defaultValue.Value.GetType() == prop.PropertyType)
                        prop.SetValue(this, defaultValue.Value, null);
                }

                // Recorded even without a Default attribute, so every non-ignored property has a
                // fallback for ReadProperties.
                defaultValues[prop.Name] = prop.GetValue(this, null);
            }
            foreach (var field in fields) {
                if (ConfigParser.GetAttr<Ignore>(field) != null)
                    continue;
                // Fields get no Default attribute support; their fallback is whatever the
                // initializer set.
                defaultValues[field.Name] = field.GetValue(this);
            }
        }

        /// <summary>
        /// Opens a stream and writes the configuration.
        /// </summary>
        protected internal virtual void Write(string filename) {}

        /// <summary>
        /// Opens a stream and reads the configuration.
        /// </summary>
        protected internal virtual void Read(string filename) {}

    }
}
