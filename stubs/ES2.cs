// Stand-in for the Easy Save 2 package (ES2), which NuGet does not serve: each identifier is a file
// under Application.persistentDataPath holding tagged values (JSON), with only the members the
// game's scripts call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

public static class ES2
{
	internal static string PathOf(string identifier) { return Path.Combine(Application.persistentDataPath, identifier); }

	public static bool Exists(string identifier) { return File.Exists(PathOf(identifier)); }
	public static void Delete(string identifier) { File.Delete(PathOf(identifier)); }

	public static void Save<T>(T value, string identifier)
	{
		ES2Writer writer = ES2Writer.Create(identifier);
		// The value always goes under the fixed tag value, so an identifier such as file?tag=name
		// names a file of that whole name here, not a tag inside a shared file as in Easy Save 2.
		writer.Write<T>(value, "value");
		writer.Save();
	}

	public static T Load<T>(string identifier)
	{
		using (ES2Reader reader = ES2Reader.Create(identifier)) return reader.Read<T>("value");
	}
}

public class ES2Writer : IDisposable
{
	string identifier;
	Dictionary<string, string> data = new Dictionary<string, string>();

	public static ES2Writer Create(string identifier) { return new ES2Writer { identifier = identifier }; }

	public void Write<T>(T value, string tag) { data[tag] = JsonSerializer.Serialize(value); }
	public void Write<T>(List<T> value, string tag) { data[tag] = JsonSerializer.Serialize(value); }
	public void Write<TKey, TValue>(Dictionary<TKey, TValue> value, string tag) { data[tag] = JsonSerializer.Serialize(value); }

	public void Save()
	{
		Directory.CreateDirectory(Application.persistentDataPath);
		File.WriteAllText(ES2.PathOf(identifier), JsonSerializer.Serialize(data));
	}

	public void Dispose() { }
}

public class ES2Reader : IDisposable
{
	Dictionary<string, string> data;

	public static ES2Reader Create(string identifier)
	{
		return new ES2Reader { data = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(ES2.PathOf(identifier))) };
	}

	public T Read<T>(string tag) { return JsonSerializer.Deserialize<T>(data[tag]); }
	public List<T> ReadList<T>(string tag) { return Read<List<T>>(tag); }
	public Dictionary<TKey, TValue> ReadDictionary<TKey, TValue>(string tag) { return Read<Dictionary<TKey, TValue>>(tag); }

	public void Dispose() { }
}
