// Stand-in replacement for the maker's library Mnk.Library (Common: configuration file serializer).
using System;
using System.IO;
using ServiceStack.Text;

namespace Mnk.Library.Common.SaveLoad
{
    public class ConfigurationSerializer<T>
    {
        private readonly string path;

        public ConfigurationSerializer(string path)
        {
            this.path = path;
        }

        public T Load(T fallback)
        {
            try
            {
                if (!File.Exists(path))
                {
                    return fallback;
                }
                var value = JsonSerializer.DeserializeFromString<T>(File.ReadAllText(path));
                return value == null ? fallback : value;
            }
            catch (Exception)
            {
                return fallback;
            }
        }

        public void Save(T value)
        {
            var folder = Path.GetDirectoryName(Path.GetFullPath(path));
            if (!string.IsNullOrEmpty(folder))
            {
                Directory.CreateDirectory(folder);
            }
            File.WriteAllText(path, JsonSerializer.SerializeToString(value));
        }
    }
}
