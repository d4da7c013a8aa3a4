// Stand-in for the MiniJSON helper bundled with the billing plugins: JSON text into Hashtable, ArrayList, string, double, bool and null.
using System.Collections;
using System.Text.Json;

public class MiniJSONOld
{
	// Null when the text is not JSON.
	public static object jsonDecode(string iJson)
	{
		try
		{
			using (JsonDocument document = JsonDocument.Parse(iJson))
				return Convert(document.RootElement);
		}
		catch (JsonException)
		{
			return null;
		}
	}

	private static object Convert(JsonElement iElement)
	{
		switch (iElement.ValueKind)
		{
			case JsonValueKind.Object:
				Hashtable table = new Hashtable();
				foreach (JsonProperty property in iElement.EnumerateObject())
					table[property.Name] = Convert(property.Value);
				return table;
			case JsonValueKind.Array:
				ArrayList list = new ArrayList();
				foreach (JsonElement item in iElement.EnumerateArray())
					list.Add(Convert(item));
				return list;
			case JsonValueKind.String:
				return iElement.GetString();
			case JsonValueKind.Number:
				return iElement.GetDouble();
			case JsonValueKind.True:
			case JsonValueKind.False:
				return iElement.GetBoolean();
			default:
				return null;
		}
	}
}
