/*
 * Reads a preset avatar from a JSON file in the Resources folder under the app's base directory
 * into a new DranevikData tagged with the given sex, through the one shared Instance. A missing
 * file, a missing dranevikName or selection property, or a non-integer selection value throws.
 */
using System;
using System.IO;
using System.Text.Json;

namespace DRANEVIK
{
	/// <summary>
	/// The default avatar presets, JSON files in Resources (e.g. Dranevik_Male1.json):
	/// { "dranevikName": "", "selection": [ ... ] }.
	/// </summary>
	public class DranevikDefs
	{
		private static DranevikDefs mInstance = new DranevikDefs();
		public static DranevikDefs Instance
		{
			get { return mInstance; }
		}

		public DranevikData LoadDranevikData(string jsonFile, Sex sex)
		{
			DranevikData data = new DranevikData();
			data.sex = sex;

			string path = Path.Combine(AppContext.BaseDirectory, "Resources", jsonFile);
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
			{
				JsonElement root = doc.RootElement;
				data.dranevikName = root.GetProperty("dranevikName").GetString();
				int i = 0;
				foreach (JsonElement value in root.GetProperty("selection").EnumerateArray())
				{
					// Array values past the length of data.selection are skipped.
					if (i < data.selection.Length)
					{
						data.selection[i++] = value.GetInt32();
					}
				}
			}
			return data;
		}
	}
}
