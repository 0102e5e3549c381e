using System;
using System.IO;
using Newtonsoft.Json;

namespace com.galnotia.sw.core.system.io
{
    public static class Entity
    {
        // 1.) Objekt aus <Name>.json im Folder lesen; null, wenn es die Datei nicht gibt
        public static T Read<T>(string Name, string Folder)
        {
            try
            {
                string FilePath = GetFilePath(Name, Folder);
                if (!File.Exists(FilePath)) return default(T);

                return JsonConvert.DeserializeObject<T>(File.ReadAllText(FilePath));
            }
            catch (Exception)
            {
                return default(T);
            }
            finally { }
        }


        // 2.) Objekt als JSON in <Name>.json im Folder schreiben
        public static bool Write<T>(T Entity, string Name, string Folder)
        {
            try
            {
                File.WriteAllText(GetFilePath(Name, Folder), JsonConvert.SerializeObject(Entity, Formatting.Indented));
                return true;
            }
            catch (Exception)
            {
                return false;
            }
            finally { }
        }


        // 3.) Leerer Folder heißt: das Verzeichnis des Programms
        private static string GetFilePath(string Name, string Folder)
        {
            return Path.Combine(string.IsNullOrWhiteSpace(Folder) ? AppContext.BaseDirectory : Folder, Name + ".json");
        }

    }

}
