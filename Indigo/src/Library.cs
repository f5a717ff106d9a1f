/*
 * Library is a static front for loading content by file name and caching it in one ContentCache
 * per kind of content, with typed getters that delegate to the matching cache and cast its result.
 * The static constructor loads the embedded default font and shares it with Text, seeds the search
 * paths with the working folder ".", and builds the caches. Only the caches passed to AddCache are
 * disposed by Unload and refreshed by Reload. Names are resolved against the search paths from the
 * most recently added one back to ".", so a later path overrides files of the same name in earlier
 * ones.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Indigo.Audio;
using Indigo.Content;
using Indigo.Content.Data;
using System.Collections;
using Indigo.Graphics;

namespace Indigo {
	/// <summary>
	/// Handles all loading and caching of "content", i.e. textures, fonts, etc.
	/// </summary>
	public static class Library {
		
		#region Events
		public static event Action OnReload;
		
		#endregion		
		#region Fields
		
		private static List<string> Paths;
		
		private static List<ContentCache> caches;

		#region Cache
		
		private static ContentCache Textures;
		private static ContentCache EmbeddedTextures;
		private static ContentCache SoundBuffers;
		private static ContentCache SoundStreams;
		private static ContentCache Fonts;
		private static ContentCache XmlDocs;
		private static ContentCache TextDocs;
		private static ConfigCache Configs;
		
		#endregion

		#endregion		
		#region Constructors
		
		static Library() {
			
			// An empty handler means OnReload always has at least one subscriber, so Reload can
			// invoke it without a null check.
			OnReload += () => {};
			
			DefaultFont = new Font(new MemoryStream(Resources.Embeds.DefaultFont));
			Text.DefaultFont = DefaultFont;
			
			Paths = new List<string> { "." };

			Fonts = new FontCache();
			Textures = new TextureCache();
			EmbeddedTextures = new EmbeddedTextureCache();
			SoundBuffers = new SoundBufferCache();
			SoundStreams = new SoundStreamCache();
			XmlDocs = new XmlCache();
			TextDocs = new TextCache();
			Configs = new ConfigCache();
			
			// EmbeddedTextures is not passed here, so Unload and Reload leave it alone.
			AddCache(Fonts, Textures, SoundBuffers, SoundStreams, XmlDocs, TextDocs, Configs);
			
		}
		
		private static void AddCache(params ContentCache[] args) {
			// The list is created on first use, since AddCache may run before anything else has
			// assigned it.
			caches = caches ?? new List<ContentCache>();
			caches.AddRange(args);
		}
		
		#endregion

		public static Font DefaultFont { get; private set; }

		#region Methods
		
		public static TConfig GetConfig<TConfig>(string filename) where TConfig : Config, new() {
			return Configs.Get<TConfig>(filename);
		}
		
		public static XmlDocument GetXml(string filename) {
			return (XmlDocument) XmlDocs.Get(filename);
		}
		
		/// <summary>
		/// Load a texture from disk and returns it.
		/// 
		/// Filename is grabbed realtive to the executable and should be "/" delimited.
		/// </summary>
		public static Texture GetTexture(string filename) {
			return (Texture) Textures.Get(filename);
		}
		
		/// <summary>
		/// Load a sound buffer; the entire file. Do not use if this is a music file, as it may simply be
		/// way to large to handle at once.
		/// </summary>
		public static SoundBuffer GetSoundBuffer(string filename) {
			return (SoundBuffer) SoundBuffers.Get(filename);
		}

		public static SoundStream GetSoundStream(string filename) {
			return (SoundStream) SoundStreams.Get(filename);
		}
		
		public static Font GetFont(string filename) {
			return (Font) Fonts.Get(filename);
		}
		
		public static string GetText(string filename) {
			return (string) TextDocs.Get(filename);
		}

        public static IEnumerable<string> GetFolders(string path) {
            // Every existing search folder contributes its subfolders, newest path first, so the
            // same relative folder can appear once per path; backslashes become "/" to match the
            // rest of the library.
            for (int i = Paths.Count - 1; i >= 0; i--) {
                var folder = Paths[i];
                var folderResult = Path.Combine(folder, path);
                if (Directory.Exists(folderResult)) {
                    var results = Directory.GetDirectories(folderResult);
                    foreach (var result in results) {
                        yield return result.Replace('\\', '/');
                    }
                }
            }
        }

        /// <summary>
        /// Same newest-first walk as GetFolders, filtered by searchPattern; each path that holds
        /// matches contributes its own entries.
        /// </summary>
        public static IEnumerable<string> GetFilenames(string path, string searchPattern) {
            for (int i = Paths.Count - 1; i >= 0; i--) {
                var folder = Paths[i];
                var folderResult = Path.Combine(folder, path);
                if (Directory.Exists(folderResult)) {
                    var results = Directory.GetFiles(folderResult, searchPattern);
                    foreach (var result in results) {
                        yield return result.Replace('\\', '/');
                    }
                }
            }
        }

        /// <summary>
        /// True as soon as any search path holds the file; it says nothing about which one a load
        /// would use.
        /// </summary>
        public static bool FileExists(string path) {
            for (int i = Paths.Count - 1; i >= 0; i--) {
                var folder = Paths[i];
                var folderResult = Path.Combine(folder, path);
                if (File.Exists(folderResult)) return true;
            }

            return false;
        }

        #endregion
        
        #region VFS
        
		internal static Texture GetEmbeddedTexture(string filename) {
			return (Texture) EmbeddedTextures.Get(filename);
		}
		
		/// <summary>
		/// Rewrites filename in place to the first existing match, newest path first. With paths
		/// ".", "mods" and "a.png" in both, the copy under "mods" wins. If none exists, the name is
		/// left as given, with backslashes changed to "/".
		/// </summary>
		internal static void GetQualifiedFilename(ref string filename) {
			if (filename.Contains("\\"))
				filename = filename.Replace('\\', '/');
			
			for (int i = Paths.Count - 1; i >= 0; i--) {
				var path = Paths[i];
				var s = Path.Combine(path, filename);
				if (File.Exists(s)) {
					filename = s;
					return;
				}
			}
		}
		
		/// <summary>
		/// Throws for a missing folder; a path added twice keeps its first position, and so its
		/// original priority.
		/// </summary>
		public static void AddPath(string path) {
			if (!Directory.Exists(path))
				throw new DirectoryNotFoundException(string.Format ("Failed to add path {0}; path does not exist.", path));
			
			if (!Paths.Contains(path))
				Paths.Add(path);
		}
		
		#endregion
		
		#region Library Lifetime Management
		
		public static void Unload() {
			foreach (var cache in caches)
				cache.Dispose();
		}
		
		public static void Reload() {
			foreach (var cache in caches)
				cache.Reload();
			
			// Listeners run only after every registered cache has reloaded, so they see fresh
			// content.
			OnReload();
		}
		
		#endregion
		
	}
}
