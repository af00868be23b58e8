/*
 * String constants naming golf clubs. They are gathered into Woods, Irons, Wedges and Hybrids
 * groups of nine each, plus an All list of thirty-seven entries. Putter belongs to no group and
 * appears only in All.
 */
namespace SyvaTro.Api.Data.Golf
{
	public static class ClubKind
	{
		public const string Putter = "Putter";

	    /// <summary>
	    /// Member names put the kind first, but the string values put the number first, so Iron1 is
	    /// "1Iron". Code that parses or builds these strings must use the value form.
	    /// </summary>
	    public const string Iron1 = "1Iron";
		public const string Iron2 = "2Iron";
		public const string Iron3 = "3Iron";
		public const string Iron4 = "4Iron";
		public const string Iron5 = "5Iron";
		public const string Iron6 = "6Iron";
		public const string Iron7 = "7Iron";
		public const string Iron8 = "8Iron";
		public const string Iron9 = "9Iron";

		/// <summary>
		/// Driver has no number but is grouped with the numbered woods in Woods.
		/// </summary>
		public const string Driver = "Driver";
		public const string Wood2 = "2Wood";
		public const string Wood3 = "3Wood";
		public const string Wood4 = "4Wood";
		public const string Wood5 = "5Wood";
		public const string Wood6 = "6Wood";
		public const string Wood7 = "7Wood";
		public const string Wood8 = "8Wood";
		public const string Wood9 = "9Wood";

		public const string PitchingWedge = "PitchingWedge";
		public const string SandWedge = "SandWedge";
		public const string LobWedge = "LobWedge";

		/// <summary>
		/// The numbered wedges follow the same number-first pattern, so Wedge50 is "50Wedge".
		/// </summary>
		public const string Wedge50 = "50Wedge";
		public const string Wedge52 = "52Wedge";
		public const string Wedge54 = "54Wedge";
		public const string Wedge56 = "56Wedge";
		public const string Wedge58 = "58Wedge";
		public const string Wedge60 = "60Wedge";

		public const string Hybrid1 = "1Hybrid";
		public const string Hybrid2 = "2Hybrid";
		public const string Hybrid3 = "3Hybrid";
		public const string Hybrid4 = "4Hybrid";
		public const string Hybrid5 = "5Hybrid";
		public const string Hybrid6 = "6Hybrid";
		public const string Hybrid7 = "7Hybrid";
		public const string Hybrid8 = "8Hybrid";
		public const string Hybrid9 = "9Hybrid";

	    /// <summary>
	    /// Woods starts with Driver and then runs from Wood2 to Wood9. There is no Wood1 constant.
	    /// </summary>
	    public static readonly string[] Woods =
	    {
	        Driver,
	        Wood2,
	        Wood3,
	        Wood4,
	        Wood5,
	        Wood6,
	        Wood7,
	        Wood8,
	        Wood9
	    };

	    public static readonly string[] Irons =
	    {
            Iron1,
            Iron2,
            Iron3,
            Iron4,
            Iron5,
            Iron6,
            Iron7,
            Iron8,
            Iron9
        };

	    public static readonly string[] Wedges =
	    {
            PitchingWedge,
            SandWedge,
            LobWedge,
            Wedge50,
            Wedge52,
            Wedge54,
            Wedge56,
            Wedge58,
            Wedge60
        };

	    public static readonly string[] Hybrids =
	    {
            Hybrid1,
            Hybrid2,
            Hybrid3,
            Hybrid4,
            Hybrid5,
            Hybrid6,
            Hybrid7,
            Hybrid8,
            Hybrid9
        };

		/// <summary>
		/// All orders its entries as Putter, woods, irons, wedges and then hybrids, which is not
		/// the declaration order. A new constant must be added here and to its group, or lookups
		/// over these arrays will miss it.
		/// </summary>
		public static readonly string[] All =
		{
			Putter,
			Driver,
			Wood2,
			Wood3,
			Wood4,
			Wood5,
			Wood6,
			Wood7,
			Wood8,
			Wood9,
			Iron1,
			Iron2,
			Iron3,
			Iron4,
			Iron5,
			Iron6,
			Iron7,
			Iron8,
			Iron9,
			PitchingWedge,
			SandWedge,
			LobWedge,
			Wedge50,
			Wedge52,
			Wedge54,
			Wedge56,
			Wedge58,
			Wedge60,
			Hybrid1,
			Hybrid2,
			Hybrid3,
			Hybrid4,
			Hybrid5,
			Hybrid6,
			Hybrid7,
			Hybrid8,
			Hybrid9
		};
	}
}
