// Stand-in for AMP's host: the config serializer, logger and feature manager that AMP hands a plugin.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace ModuleShared
{
    public class JsonConfigSerializer : IConfigSerializer
    {
        private readonly string folder;

        public JsonConfigSerializer(string folder)
        {
            this.folder = folder;
        }

        public T Load<T>() where T : new()
        {
            var path = Path.Combine(folder, typeof(T).Name + ".json");
            return File.Exists(path) ? JsonSerializer.Deserialize<T>(File.ReadAllText(path), new JsonSerializerOptions { IncludeFields = true }) : new T();
        }
    }

    public class ConsoleLogger : ILogger
    {
        public void Debug(string message)
        {
            Console.WriteLine(message);
        }
    }

    public class FeatureManager : IFeatureManager
    {
        private readonly Dictionary<Type, object> features = new Dictionary<Type, object>();

        public void RegisterFeature<T>(T feature)
        {
            features[typeof(T)] = feature;
        }

        public T GetFeature<T>()
        {
            return (T)features[typeof(T)];
        }
    }
}
