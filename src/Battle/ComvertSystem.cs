using JsonFx.Json;

/// <summary>
/// Converts the server's data classes to JSON text and back, for sending them through Photon and for the log.
/// </summary>
public static class ComvertSystem
{
	public static string serialize(object obj)
	{
		return JsonWriter.Serialize(obj);
	}

	public static T deserialize<T>(string json)
	{
		return JsonReader.Deserialize<T>(json);
	}
}
