// Stand-in for the I2 Localization package, which NuGet does not serve: terms come from the game's
// own table src/Resources/I2Languages.csv (Key,English; built into the assembly), and a missing
// term gives null as I2 does. Only the members the game's scripts call.
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace I2.Loc
{
	public static class LocalizationManager
	{
		static Dictionary<string, string> terms;

		public static string GetTermTranslation(string term)
		{
			if (terms == null) terms = Load();
			return terms.TryGetValue(term, out string text) ? text : null;
		}

		static Dictionary<string, string> Load()
		{
			Dictionary<string, string> table = new Dictionary<string, string>();
			using (Stream stream = typeof(LocalizationManager).Assembly.GetManifestResourceStream("I2Languages.csv"))
			using (StreamReader reader = new StreamReader(stream))
			{
				List<string> row = new List<string>();
				StringBuilder cell = new StringBuilder();
				bool quoted = false;
				string csv = reader.ReadToEnd().Replace("\r\n", "\n") + "\n";
				for (int i = 0; i < csv.Length; i++)
				{
					char c = csv[i];
					if (quoted && c == '"' && i + 1 < csv.Length && csv[i + 1] == '"') { cell.Append('"'); i++; }
					else if (c == '"') quoted = !quoted;
					else if (!quoted && (c == ',' || c == '\n'))
					{
						row.Add(cell.ToString());
						cell.Clear();
						if (c == '\n')
						{
							if (row.Count >= 2 && row[0] != "Key") table[row[0]] = row[1];
							row.Clear();
						}
					}
					else cell.Append(c);
				}
			}
			return table;
		}
	}

	public static class ScriptLocalization
	{
		public static string Get(string term) { return LocalizationManager.GetTermTranslation(term); }
	}
}
