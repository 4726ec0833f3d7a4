// Stand-in for Mono.Android (Java.IO.File): a path on disk, with Java's file operations done on
// the real file system.
using System.IO;

namespace Java.IO
{
    public class File
    {
        public File(string path)
        {
            Path = path;
        }

        /// <summary>
        /// A null parent throws here, unlike Java, which then uses child alone; Path.Combine also
        /// lets an absolute child replace the parent, where Java appends it.
        /// </summary>
        public File(File parent, string child)
        {
            Path = System.IO.Path.Combine(parent.Path, child);
        }

        public string Path { get; }

        public bool Exists()
        {
            return System.IO.File.Exists(Path) || Directory.Exists(Path);
        }

        public bool Mkdir()
        {
            var parent = System.IO.Path.GetDirectoryName(Path);
            if (Exists() || (!string.IsNullOrEmpty(parent) && !Directory.Exists(parent)))
            {
                return false;
            }
            Directory.CreateDirectory(Path);
            return true;
        }

        public bool CreateNewFile()
        {
            if (Exists())
            {
                return false;
            }
            new FileStream(Path, FileMode.CreateNew).Dispose();
            return true;
        }

        public bool Delete()
        {
            if (System.IO.File.Exists(Path))
            {
                System.IO.File.Delete(Path);
                return true;
            }
            if (Directory.Exists(Path) && Directory.GetFileSystemEntries(Path).Length == 0)
            {
                Directory.Delete(Path);
                return true;
            }
            return false;
        }

        public override string ToString()
        {
            return Path;
        }
    }
}
