// Stand-in for I2 Localization: the device language and the game's terms, read from the term file
// that ships with the game (Localization.csv: Key,English,German,Korean).
using System;
using System.IO;
using System.Linq;
using UnityEngine;

namespace I2.Loc
{
	public static class LocalizationManager
	{
		/// <summary>German or Korean from the LANG environment variable, else English.</summary>
		public static string CurrentLanguage {
			get {
				string lang = Environment.GetEnvironmentVariable ("LANG") ?? "";
				return lang.StartsWith ("de") ? "German" : lang.StartsWith ("ko") ? "Korean" : "English";
			}
		}
	}

	public static class ScriptLocalization
	{
		static string[][] rows;

		public static string Get (string Term, bool FixForRTL)
		{
			if (rows == null) {
				rows = File.ReadAllLines (Path.Combine (AppContext.BaseDirectory, "Localization.csv")).Select (l => l.Split (',')).ToArray ();
			}
			int column = Array.IndexOf (rows [0], LocalizationManager.CurrentLanguage);
			string[] row = rows.FirstOrDefault (r => r [0] == Term);
			return row == null ? null : row [column];
		}
	}

	/// <summary>Marks a label with the term it shows.</summary>
	public class Localize : MonoBehaviour
	{
		public string Term;
	}
}
