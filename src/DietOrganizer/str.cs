namespace DietOrganizer
{
	/// <summary>
	/// Fixed strings of the program that are not part of the hidden string table: style names and
	/// the calculator's keys, control names and texts. A keypad key is the one character that
	/// CalculatorForm reads from it.
	/// </summary>
	public sealed class str
	{
		/// <summary>The name under which a StyleRegistry keeps its root style.</summary>
		public const string generalDirectory = "General";

		public const string _0 = "0";
		public const string _1 = "1";
		public const string _2 = "2";
		public const string _3 = "3";
		public const string _4 = "4";
		public const string _5 = "5";
		public const string _6 = "6";
		public const string _7 = "7";
		public const string _8 = "8";
		public const string _9 = "9";
		public const string _decimal = ".";
		public const string add = "+";
		public const string sub = "-";
		public const string mult = "*";
		public const string div = "/";
		public const string _equals = "=";
		public const string digit0 = "digit0";
		public const string digit1 = "digit1";
		public const string digit2 = "digit2";
		public const string digit3 = "digit3";
		public const string digit4 = "digit4";
		public const string digit5 = "digit5";
		public const string digit6 = "digit6";
		public const string digit7 = "digit7";
		public const string digit8 = "digit8";
		public const string digit9 = "digit9";
		public const string digitDecimal = "digitDecimal";
		public const string backspace = "Backspace";
		public const string clear = "CE";
		public const string clearAll = "clearAll";
		public const string allClear = "C";
		public const string lbl = "lbl";
		public const string display = "display";
		public const string CalculatorForm = "CalculatorForm";
		public const string calculator = "Calculator";
		public const string calculator_2 = "Calculator";
		public const string divZero = "Cannot divide by zero";
		/// <summary>Put before a value that was carried over from before.</summary>
		public const string previous = "Previous: ";
		/// <summary>The about box: its control names and texts. The program's name is the one its
		/// windows carry; the author, notes, copyright and web address are not known, so they stay
		/// empty.</summary>
		public const string AboutForm = "AboutForm";
		public const string OKButton = "OK";
		public const string lbl1 = "lbl1";
		public const string lbl2 = "lbl2";
		public const string website = "website";
		public const string notes = "notes";
		public const string other = "other";
		public const string copyRight = "copyright";
		public const string app = "Diet Organizer";
		public const string aboutApp = "About Diet Organizer";
		public const string by = "";
		public const string blessedWithAnxiety = "";
		public const string enjoyIt = "";
		public const string legal = "";
		public const string siteURL = "";
	}
}
