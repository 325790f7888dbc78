using System;
using System.Text;
using System.Reflection;
using BrireTix.FluvioInternal;

namespace BrireTix.Fluvio
{
	/// <summary>
	/// Fluvio Version Info
	/// </summary>
	public sealed class VersionInfo
	{
		// BUILD
		private static readonly bool _isFreeEdition = false;
		private static readonly bool _isPro = true;

		private const int _major = 2;
		private const int _minor = 2;
		private const int _incremental = 0;
		private const string _revisionString = "f";
		private const int _revision = 2;
		private const bool _isBeta = false;
		
		/// <summary>
		/// Gets the Fluvio incremental ID.
		/// </summary>
		/// <value>
		/// The Fluvio incremental version ID.
		/// </value>
		public static int incremental
		{
			get
			{
				return _incremental;
			}
		}

		/// <summary>
		/// Gets the Fluvio major version.
		/// </summary>
		/// <value>
		/// The Fluvio major version.
		/// </value>
		public static int major
		{
			get
			{
				return _major;
			}
		}

		
		/// <summary>
		/// Gets the Fluvio minor version.
		/// </summary>
		/// <value>
		/// The Fluvio minor version.
		/// </value>
		public static int minor
		{
			get
			{
				return _minor;
			}
		}

		/// <summary>
		/// Gets the Fluvio revision version ID.
		/// </summary>
		/// <value>
		/// The Fluvio revision version ID.
		/// </value>
		public static int revision
		{
			get
			{
				return _revision;
			}
		}

		
		/// <summary>
		/// Gets a value indicating whether this <see cref="BrireTix.Fluvio.VersionInfo"/> is Fluvio beta.
		/// </summary>
		/// <value>
		/// <c>true</c> if Fluvio is a beta build; otherwise, <c>false</c>.
		/// </value>
		public static bool isBeta
		{
			get
			{
				return _isBeta;
			}
		}

		/// <summary>
		/// Gets a value indicating whether only the free edition of Fluvio is available.
		/// </summary>
		public static bool isFreeEdition
		{
			get
			{
				// This is only true when the build is not Pro. With the constants here it is
				// false.
				return _isFreeEdition && !_isPro;
			}
		}


		/// <summary>
		/// Gets the Fluvio version string.
		/// </summary>
		/// <value>
		/// The Fluvio version string.
		/// </value>
		public static string version
		{
			get
			{
				// The constants here give "2.2.0f2".
				return _major+"."+_minor+"."+_incremental+_revisionString+_revision;
			}
		}

		/// <summary>
		/// Gets the license.
		/// </summary>
		/// <value>
		/// The license string.
		/// </value>
		public static string license
		{
			get
			{
				// Pro takes precedence over the free-edition flag.
				if (_isPro) return "Fluvio Professional";

				return _isFreeEdition ? "Fluvio Free Edition" : "Fluvio Standard";
			}
		}
		
		

		/// <summary>
		/// Gets a value indicating whether this <see cref="BrireTix.Fluvio.VersionInfo"/> is Fluvio Pro.
		/// </summary>
		/// <value>
		/// <c>true</c> if Fluvio Pro; otherwise, <c>false</c>.
		/// </value>
		public static bool isPro
		{
			get
			{
				return _isPro;
			}
		}

		/// <summary>
		/// Returns a URL to Fluvio's reference manual.
		/// </summary>
		/// <returns>
		/// A string containing a URL to Fluvio's reference manual.
		/// </returns>
		public static string ReferenceManualUrl()
		{
			// Beta builds point at a separate documentation tree.
			return isBeta ? "http://support.example/docs/fluvio-beta/reference/" : "http://support.example/docs/fluvio/reference/";
		}

		/// <summary>
		/// Returns a URL for the online support forum.
		/// </summary>
		/// <returns>
		/// A string containing a URL for the online support forum.
		/// </returns>
		public static string SupportForumUrl()
		{
			return "http://forum.example/forum/fluvio-support";
		}

		/// <summary>
		/// Returns a URL for downloading Fluvio's source code, documentation, examples, etc.
		/// </summary>
		/// <returns>
		/// A string containing a URL for downloading Fluvio's source code, documentation, examples, etc.
		/// </returns>
		public static string ArchiveUrl()
		{
			// The archive name is the version string plus ".zip", for example "2.2.0f2.zip".
			return isBeta ? "http://support.example/docs/fluvio-beta/archives/" + version + ".zip" : "http://support.example/docs/fluvio/archives/" + version + ".zip";
		}

		/// <summary>
		/// Returns a reference manual page for the specified type.
		/// </summary>
		/// <returns>
		/// A string containing a reference manual page for the type.
		/// </returns>
		/// <param name='type'>
		/// A System.Type that indicates the type.
		/// </param>
		public static string ComponentUrl(Type type)
		{
			return ComponentUrl(type, true);
		}

		/// <summary>
		/// Returns a reference manual page for the specified type.
		/// </summary>
		/// <returns>
		/// A string containing a reference manual page for the type.
		/// </returns>
		/// <param name='type'>
		/// A System.Type that indicates the type.
		/// </param>
		/// <param name="includeBaseUrl">
		/// A bool that indicates whether or not to include the base URL.
		/// </param>
		public static string ComponentUrl(Type type, bool includeBaseUrl)
		{
			var typeString = type.ToString();

			// Type names containing "Lanrotec" keep their own full name. Any other type needs a
			// FluvioDocumentationName attribute, otherwise there is no page and null is returned.
			// A null type throws at ToString.
			if (!typeString.Contains("Lanrotec"))
			{
				var attr = Attribute.GetCustomAttribute(type, typeof(FluvioDocumentationName));
			    if (attr != null)
			    {
			        var docName = (FluvioDocumentationName) attr;
			        typeString = docName.name;
			    }
			    else
			    {
			        return null;
			    }
			}
			
			var sb = new StringBuilder();
			// The page name is the last dot-separated segment in lower case.
			// "BrireTix.Fluvio.Plugins.FluidTriggerSound" gives "fluidtriggersound.html".
			sb.Append(typeString.Split('.')[typeString.Split('.').Length-1].ToLowerInvariant());
			sb.Append(".html");
			
			return includeBaseUrl ? ReferenceManualUrl() + sb : sb.ToString();
		}


		/// <summary>
		/// Returns a scripting reference manual page for the specified type.
		/// </summary>
		/// <returns>
		/// A string containing a scripting reference manual page for the type.
		/// </returns>
		/// <param name='type'>
		/// A System.Type that indicates the type.
		/// </param>
		public static string ScriptingUrl(Type type)
		{
			return ScriptingUrl(type, true);
		}

		/// <summary>
		/// Returns a scripting reference manual page for the specified type.
		/// </summary>
		/// <returns>
		/// A string containing a scripting reference manual page for the type.
		/// </returns>
		/// <param name='type'>
		/// A System.Type that indicates the type.
		/// </param>
		/// <param name="includeBaseUrl">
		/// A bool that indicates whether or not to include the base URL.
		/// </param>
		public static string ScriptingUrl(Type type, bool includeBaseUrl)
		{
			var typeString = type.ToString();

			if (!typeString.Contains("Lanrotec"))
			{
				var attr = Attribute.GetCustomAttribute(type, typeof(FluvioDocumentationName));
			    if (attr != null)
			    {
			        var docName = (FluvioDocumentationName) attr;
			        typeString = docName.name;
			    }
			    else
			    {
			        return null;
			    }
			}
			
			// Dots become "_1_1_" before humanising. The name above ends as
			// "class_torde_vik_1_1_fluvio_1_1_plugins_1_1_fluid_trigger_sound.html".
			typeString = typeString.Replace(".", "_1_1_");
			
			var humanString = HumanizeString(typeString).Replace(' ', '_').ToLowerInvariant();
			
			var sb = new StringBuilder();
			sb.Append("class_");
			sb.Append(humanString);
			sb.Append(".html");
			
			return includeBaseUrl ? ReferenceManualUrl() + sb : sb.ToString();
		}

		/// <summary>
		/// Returns the Fluid's asset store content ID.
		/// </summary>
		/// <returns>
		/// A string containing the Fluid's asset store content ID.
		/// </returns>
		public static string ContentLink()
		{
			// The free edition has no store content. Pro and Standard builds get different content
			// IDs.
			if (_isFreeEdition) return null;
			return _isPro ? "content/1019" : "content/2866";
		}
		
		/// <summary>
		/// A space is inserted only where a lower-case letter is followed by an upper-case one.
		/// Runs of capitals, digits and underscores never split, and the first character is never
		/// preceded by a space.
		/// </summary>
		private static string HumanizeString(string input)
		{
			var newString = new StringBuilder();
			var prevChar = '\0';
			foreach (var c in input)
			{
				if (char.IsLower(prevChar) && char.IsUpper(c))
				{
					newString.Append(' ');
				}
				
				newString.Append(c);
				
				prevChar = c;
			}
			return newString.ToString();
		}
	}
}
