/*
 * Wraps Newtonsoft.Json with shared settings that indent the output and store System.Type values
 * as name strings. Loading reads from a string or a Resources TextAsset. Saving writes a .json
 * file under the persistent data path and creates folders first.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>Newtonsoft JSON for the game's own data files; a System.Type is written and read as its name.</summary>
public static class JsonSupport
{
    static readonly JsonSerializerSettings Defaults = new JsonSerializerSettings { Converters = { new TypeNameConverter() }, Formatting = Formatting.Indented };

    public static T LoadFromString<T>(string json, JsonSerializerSettings settings = null)
    {
        // Caller settings replace the defaults entirely, so the type converter is lost unless the
        // caller adds it.
        return JsonConvert.DeserializeObject<T>(json, settings ?? Defaults);
    }

    /// <summary>Reads the TextAsset at this Resources path; default when it is missing.</summary>
    public static T LoadFromResources<T>(string path, JsonSerializerSettings settings = null)
    {
        var asset = Resources.Load<TextAsset>(path);
        if (asset == null)
        {
            Debug.LogWarning("JsonSupport: no resource " + path);
            return default(T);
        }
        return LoadFromString<T>(asset.text, settings);
    }

    /// <summary>Writes under Application.persistentDataPath (path + ".json").</summary>
    public static void Save<T>(string path, T data)
    {
        string file = Path.Combine(Application.persistentDataPath, path + ".json");
        // Creates missing folders for a nested path such as "saves/slot1" before writing.
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.WriteAllText(file, JsonConvert.SerializeObject(data, Defaults));
        Debug.Log("JsonSupport saved " + file);
    }

    class TypeNameConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType) { return typeof(Type).IsAssignableFrom(objectType); }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var name = reader.Value as string;
            // A null or empty string reads back as a null Type.
            if (string.IsNullOrEmpty(name)) return null;
            // Tries Type.GetType first, then this assembly, then every loaded assembly; a name
            // found nowhere yields null.
            return Type.GetType(name) ?? typeof(JsonSupport).Assembly.GetType(name)
                ?? AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var type = (Type)value;
            // Types from this assembly or the core library are written by full name alone, which
            // the reader's lookups find. Other types keep the assembly-qualified name so
            // Type.GetType can resolve them.
            writer.WriteValue(type.Assembly == typeof(JsonSupport).Assembly || type.Assembly == typeof(object).Assembly ? type.FullName : type.AssemblyQualifiedName);
        }
    }
}
