using System;

namespace BrireTix.FluvioInternal
{
	/// <summary>
	/// Names the documentation page of a component class (VersionInfo.ComponentUrl reads it).
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class FluvioDocumentationName : Attribute
	{
		public FluvioDocumentationName(string name)
		{
			this.name = name;
		}

		public string name { get; private set; }
	}
}
