// Stand-in for the localization plug-in's source: one CSV table, a key column then one column per language.
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace I2.Loc {
	public class LanguageSource {
		public List<string> languages = new List<string>();
		private Dictionary<string, List<string>> terms = new Dictionary<string, List<string>>();

		public LanguageSource(string csvPath) {
			// Terms come from a CSV file read when the source is built, whereas I2 Localization
			// keeps them as term data stored in its source asset and imports CSV only on request.
			List<List<string>> rows = ReadCsv(File.ReadAllText(csvPath));
			if (rows.Count == 0) {
				return;
			}
			for (int i = 1; i < rows[0].Count; i++) {
				languages.Add(rows[0][i]);
			}
			for (int r = 1; r < rows.Count; r++) {
				if (rows[r][0] != string.Empty) {
					terms[rows[r][0]] = rows[r];
				}
			}
		}

		public string GetTermTranslation(string term, string overrideLanguage = null) {
			List<string> row;
			if (term == null || !terms.TryGetValue(term, out row)) {
				return null;
			}
			int col = languages.IndexOf(overrideLanguage ?? LocalizationManager.CurrentLanguage) + 1;
			if (col <= 0) {
				return null;
			}
			return col < row.Count ? row[col] : string.Empty;
		}

		private static List<List<string>> ReadCsv(string data) {
			List<List<string>> rows = new List<List<string>>();
			List<string> row = new List<string>();
			StringBuilder field = new StringBuilder();
			bool quoted = false;
			for (int i = 0; i < data.Length; i++) {
				char c = data[i];
				if (quoted) {
					if (c != '"') {
						field.Append(c);
					} else if (i + 1 < data.Length && data[i + 1] == '"') {
						field.Append('"');
						i++;
					} else {
						quoted = false;
					}
				} else if (c == '"') {
					quoted = true;
				} else if (c == ',') {
					row.Add(field.ToString());
					field.Clear();
				} else if (c == '\n') {
					row.Add(field.ToString());
					field.Clear();
					rows.Add(row);
					row = new List<string>();
				} else if (c != '\r') {
					field.Append(c);
				}
			}
			if (field.Length > 0 || row.Count > 0) {
				row.Add(field.ToString());
				rows.Add(row);
			}
			return rows;
		}
	}
}
