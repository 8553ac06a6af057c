namespace SevenZip.CommandLineParser
{
	/// <summary>
	/// Defines the type of a switch.
	/// </summary>
	public enum SwitchType
	{
		/// <summary>
		/// The switch is enabled or disabled depending on the presence of the switch.
		/// </summary>
		Simple,

		/// <summary>
		/// The switch is enabled or disabled depending on the presence of the switch.
		/// The switch can be followed by the &quot;+&quot; or &quot;-&quot; specifiers.
		/// A &quot;-&quot; specifier can only appear immediately after the swich identifier.
		/// </summary>
		PostMinus,

		/// <summary>
		/// The switch parameter is a free-type string following optional colon specifier.
		/// When the optional specifier is not present, the switch parameter may be separated from the
		/// switch by one or more spaces.
		/// </summary>
		LimitedPostString,

		/// <summary>
		/// The switch parameter is an integer following optional colon specifier.
		/// When the optional specifier is not present, the switch parameter may be separated from the
		/// switch by one or more spaces.
		/// </summary>
		UnLimitedPostString,

		/// <summary>
		/// The switch parameter is an character.
		/// </summary>
		PostChar,
	}
}
