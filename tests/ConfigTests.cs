/*
 * Tests how Library.GetConfig fills an IniConfig subclass from an ini file and writes it back. The
 * attributes on Settings drive this: defaults for absent or unparsable keys, comment lines above
 * keys, hex output, and ignored members. The tests check that a missing file is created, that one
 * instance is cached per path, and that Library.Reload re-reads the edited file into that same
 * instance.
 */
namespace Tests {
    using System;
    using System.IO;
    using Indigo;
    using Indigo.Content.Data;
    using Indigo.Inputs;
    using Xunit;

    public class ConfigTests {
        public enum Mode { Windowed, Fullscreen, Borderless }

        /// <summary>
        /// Config.Default gives the value used when a key is absent or unparsable. Config.Comment
        /// writes "; text" above the key. Config.Hex writes the value as 0x hex. Config.Ignore
        /// keeps a member out of both reading and writing, so its initializer stays.
        /// </summary>
        public class Settings : IniConfig {
            [Config.Comment("Shown on the title screen")]
            [Config.Default("Hero")] public string Name { get; set; }
            [Config.Default(3)] public int Lives { get; set; }
            [Config.Default(0.5f)] public float Volume { get; set; }
            [Config.Default(true)] public bool Music { get; set; }
            /// <summary>
            /// Config.EnumComment writes the enum's names as the comment line, as asserted for
            /// Mode.
            /// </summary>
            [Config.EnumComment, Config.Default(Mode.Fullscreen)] public Mode Mode { get; set; }
            [Config.Hex, Config.Default(0x336699)] public int Tint { get; set; }
            [Config.Ignore] public int Secret { get; set; } = 7;
            [Config.Ignore] public int SecretField = 8;
            /// <summary>
            /// Without Config.Default, the initializer is the default. Keys are shared instances,
            /// so the tests compare them with Assert.Same, and one is written as "Keyboard.Up".
            /// </summary>
            public Keyboard.Key Jump { get; set; } = Keyboard.Up;
            /// <summary>
            /// A public field is read and written like a property. Mouse.Parse gives the same
            /// instance for "Right" and "Mouse.Right".
            /// </summary>
            public Mouse.Button Fire = Mouse.Parse("Right");
            public int DoubleLives { get { return Lives * 2; } }  // get-only: written, not read
        }

        /// <summary>
        /// An absolute path in a folder of its own, which is left behind: Library.Reload reloads
        /// every cached file, so deleting one would break a later test's Reload.
        /// </summary>
        static string NewFile() {
            // Only the path is built here; the first test shows that GetConfig creates the folder
            // when it writes a missing file.
            return Path.Combine(Path.GetTempPath(), "indigo-cfg-" + Guid.NewGuid(), "settings.ini");
        }

        static void AssertDefaults(Settings s) {
            Assert.Equal("Hero", s.Name);
            Assert.Equal(3, s.Lives);
            Assert.Equal(0.5f, s.Volume);
            Assert.True(s.Music);
            Assert.Equal(Mode.Fullscreen, s.Mode);
            Assert.Equal(0x336699, s.Tint);
            Assert.Same(Keyboard.Up, s.Jump);
            Assert.Same(Mouse.Parse("Mouse.Right"), s.Fire);
        }

        [Fact]
        public void MissingFileIsWrittenWithEveryDefaultAndTheComments() {
            var file = NewFile();
            // No file exists yet, so it is created from the defaults.
            var settings = Library.GetConfig<Settings>(file);

            AssertDefaults(settings);
            var text = File.ReadAllText(file);
            // The section header comes first, and lines end in "\n" rather than
            // Environment.NewLine.
            Assert.StartsWith("[cfg]", text);
            Assert.Contains("; Shown on the title screen\nName = Hero\n", text);
            Assert.Contains("; Windowed, Fullscreen, Borderless\nMode = Fullscreen\n", text);
            foreach (var line in new[] { "Lives = 3", "Volume = 0.5", "Music = true", "Tint = 0x336699",
                                         "Jump = Keyboard.Up", "Fire = Mouse.Right" })
                Assert.Contains(line + "\n", text);
            Assert.DoesNotContain("Secret", text);
            // A second call with the same path returns the cached instance instead of reading the
            // file again.
            Assert.Same(settings, Library.GetConfig<Settings>(file));
        }

        [Fact]
        public void SetValuesAreReadTheRestDefaultAndEverySettingIsWrittenBack() {
            var file = NewFile();
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            // "Lives = many" cannot be parsed and Volume is absent. Secret and SecretField have
            // keys here, but those keys must not be read.
            File.WriteAllText(file, "[cfg]\nName = Bob\nLives = many\nMode = Borderless\nTint = 0xABCDEF\n" +
                "Secret = 99\nSecretField = 99\nJump = Keyboard.W\nFire = Mouse.Left\n");

            var settings = Library.GetConfig<Settings>(file);

            Assert.Equal("Bob", settings.Name);
            Assert.Equal(3, settings.Lives);            // unparsable: default
            Assert.Equal(0.5f, settings.Volume);        // absent: default
            Assert.Equal(Mode.Borderless, settings.Mode);
            Assert.Equal(0xABCDEF, settings.Tint);
            Assert.Equal(7, settings.Secret);           // ignored: not read
            Assert.Equal(8, settings.SecretField);
            Assert.Same(Keyboard.W, settings.Jump);
            Assert.Same(Mouse.Parse("Left"), settings.Fire);

            // The file is rewritten on load: the unparsable Lives becomes its default 3 and the
            // absent Volume is added.
            var text = File.ReadAllText(file);
            foreach (var line in new[] { "Name = Bob", "Lives = 3", "Volume = 0.5", "Mode = Borderless",
                                         "Tint = 0xABCDEF", "Jump = Keyboard.W", "Fire = Mouse.Left" })
                Assert.Contains(line + "\n", text);
            Assert.DoesNotContain("Secret", text);
        }

        [Fact]
        public void ReloadReadsTheEditedFileIntoTheSameConfig() {
            var file = NewFile();
            var settings = Library.GetConfig<Settings>(file);
            Library.GetText(file);  // the text cache holds the old file until Reload

            File.WriteAllText(file, "[cfg]\nLives = 9\nTint = 0x123456\nJump = Keyboard.S\n");
            Library.Reload();

            Assert.Same(settings, Library.GetConfig<Settings>(file));
            Assert.Equal(9, settings.Lives);
            Assert.Equal(0x123456, settings.Tint);
            Assert.Same(Keyboard.S, settings.Jump);

            // Lives, Tint and Jump held 9, 0x123456 and Keyboard.S before this edit. After it they
            // must revert to their defaults rather than keep the earlier values.
            File.WriteAllText(file, "[cfg]\nLives = lots\n");
            Library.Reload();

            AssertDefaults(settings);  // edited back out, or unparsable: default again
        }

        [Fact]
        public void ValuesAsWrittenAreReadBack() {
            var file = NewFile();
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            // Each key tests one parsing edge: brackets inside a value, a six-digit decimal, and a
            // short hex literal.
            File.WriteAllText(file, "[cfg]\nName = Sir [Bob]\nLives = 123456\nTint = 0xFF\n");

            var settings = Library.GetConfig<Settings>(file);

            Assert.Equal("Sir [Bob]", settings.Name);   // brackets in a value: no section
            Assert.Equal(123456, settings.Lives);       // six decimal digits: not hex
            Assert.Equal(0xFF, settings.Tint);          // fewer than six hex digits
            // A hex value is written back as it was read, without padding it to six digits.
            Assert.Contains("Tint = 0xFF\n", File.ReadAllText(file));
        }
    }
}
