// Part of the stand-in for the Unity engine: asset files under Resources (ScriptableObjects kept as JSON).
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
    /// <summary>
    /// Resources.Load's last resort: "Resources/&lt;path&gt;.json" beside the program holds
    /// {"$type": full name of a ScriptableObject type, then its serialized fields by name}. The asset is
    /// filled before its Awake and OnEnable, then registered under its path.
    /// </summary>
    internal static class ResourceFiles
    {
        static readonly JsonSerializerOptions _options = new JsonSerializerOptions { IncludeFields = true, Converters = { new JsonStringEnumConverter() } };

        internal static Object Load(string path)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            if (!File.Exists(file)) return null;
            using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file));
            string typeName = doc.RootElement.GetProperty("$type").GetString();
            Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(typeName)).FirstOrDefault(t => t != null);
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            foreach (JsonProperty p in doc.RootElement.EnumerateObject())
            {
                FieldInfo f = type.GetField(p.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (f != null && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))) f.SetValue(so, p.Value.Deserialize(f.FieldType, _options));
            }
            Messages.Invoke(so, "Awake");
            Messages.Invoke(so, "OnEnable");
            Host.RegisterResource(path, so);
            return so;
        }
    }
}
