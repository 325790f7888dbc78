namespace BrireTix.Fluvio.Profiles
{
	/// <summary>
	/// A phone model generation, numbered as the platform's own generation value that
	/// FluidLoader compares it with (the profile stores the number; no name is used).
	/// </summary>
	public enum PhoneGeneration
	{
	}
}
