// Replaces I2 Localization's ScriptLocalization (not I2): English texts by term from the game's terms file Resources/I2Terms.csv (lines "key,text").
using System;
using System.Collections.Generic;
using System.IO;

namespace I2.Loc
{
	public static class ScriptLocalization
	{
		const string TermsFile = "I2Terms.csv";
		static Dictionary<string, string> terms;

		// A term the file does not hold gives an empty string.
		public static string Get(string term)
		{
			if (terms == null)
				terms = Load();
			string text;
			return term != null && terms.TryGetValue(term, out text) ? text : string.Empty;
		}

		// The copy next to the program first, else src/Resources found walking up from it.
		static Dictionary<string, string> Load()
		{
			Dictionary<string, string> d = new Dictionary<string, string>();
			string path = Path.Combine(AppContext.BaseDirectory, "Resources", TermsFile);
			for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null && !File.Exists(path); dir = dir.Parent)
				path = Path.Combine(dir.FullName, "src", "Resources", TermsFile);
			if (File.Exists(path))
			{
				foreach (string line in File.ReadAllLines(path))
				{
					int comma = line.IndexOf(',');
					if (comma > 0)
						d[line.Substring(0, comma)] = line.Substring(comma + 1);
				}
			}
			return d;
		}
	}
}
