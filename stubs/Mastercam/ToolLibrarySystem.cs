// Stand-in for Mastercam: the tool library file (.tooldb) and the system's unit setting.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;

namespace Cnc.Tool.Interop
{
    /// <summary>
    /// A tool library file. The stand-in's .tooldb holds its objects written with BinaryFormatter.
    /// </summary>
    public class ToolLibrarySystem
    {
        private string libraryPath;
        private List<TlObject> objects = new List<TlObject>();

        /// <summary>
        /// All objects stored in the open library.
        /// </summary>
        public IReadOnlyList<TlObject> Objects => objects;

        /// <summary>
        /// Opens the library; a missing file opens a new empty library, a file that is none gives false.
        /// </summary>
        public bool OpenLibrary(string path, bool readOnly)
        {
            try
            {
                if (File.Exists(path))
                {
                    using (FileStream stream = File.OpenRead(path))
                    {
                        objects = (List<TlObject>)new BinaryFormatter().Deserialize(stream);
                    }
                }
                else
                {
                    objects = new List<TlObject>();
                }
            }
            catch (Exception)
            {
                return false;
            }
            libraryPath = path;
            return true;
        }

        /// <summary>
        /// Adds the library's mill tools, not those inside assemblies.
        /// </summary>
        public void GetAllTlToolMills(List<TlToolMill> tools)
        {
            tools.AddRange(objects.OfType<TlToolMill>());
        }

        public void Add(TlObject item)
        {
            objects.Add(item);
        }

        public void Add(List<TlObject> items)
        {
            objects.AddRange(items);
        }

        /// <summary>
        /// Writes the library to its file.
        /// </summary>
        public void CloseLibrary()
        {
            using (FileStream stream = File.Create(libraryPath))
            {
                new BinaryFormatter().Serialize(stream, objects);
            }
        }
    }

    /// <summary>
    /// The host's system settings.
    /// </summary>
    public static class MastercamSettings
    {
        /// <summary>
        /// The system unit flag; the host starts in inch.
        /// </summary>
        private static bool isMetric;

        public static bool IsMetric()
        {
            return isMetric;
        }

        public static void SetSysIsMetric(bool isMetric)
        {
            MastercamSettings.isMetric = isMetric;
        }
    }
}
