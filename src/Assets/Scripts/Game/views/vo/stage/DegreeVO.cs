/*
 * Describes a chapter for a chapter picker: id, sequence number, lock state and a display number
 * string.
 */
using System.Collections.Generic;

public class DegreeVO
{
	/// <summary>
	/// Maps 1 through 30 to Roman numeral labels; indexing a key outside that range throws
	/// KeyNotFoundException.
	/// </summary>
	public Dictionary<int, string> degrees = new Dictionary<int, string>()
	{
		{ 1, "I" },
		{ 2, "II" },
		{ 3, "III" },
		{ 4, "IV" },
		{ 5, "V" },
		{ 6, "VI" },
		{ 7, "VII" },
		{ 8, "VIII" },
		{ 9, "IX" },
		{ 10, "X" },
		{ 11, "XI" },
		{ 12, "XII" },
		{ 13, "XIII" },
		{ 14, "XIV" },
		{ 15, "XV" },
		{ 16, "XVI" },
		{ 17, "XVII" },
		{ 18, "XVIII" },
		{ 19, "XIX" },
		{ 20, "XX\u00A0" },
		{ 21, "XXI" },
		{ 22, "XXII" },
		{ 23, "XXIII" },
		{ 24, "XXIV" },
		{ 25, "XXV" },
		{ 26, "XXVI" },
		{ 27, "XXVII" },
		{ 28, "XXVIII" },
		{ 29, "XXIX" },
		{ 30, "XXX" }
	};

	public DegreeVO ()
	{
	}

	public string number { get; set; } // 章節數字
	public int chapterId { get; set; } // 章節ID
	public bool locked { get; set; }   // 章節是否上鎖
	public int sn { get; set; }

	public static DegreeVO Initialize (Chapter chapter)
	{
		var self = new DegreeVO ();
		// Every chapter starts locked; number is left null here.
		self.locked = true;
		self.chapterId = chapter.id;
		self.sn = chapter.sn;

		return self;
	}
}
