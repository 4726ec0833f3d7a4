// Stand-in for Mono.Android (Java.IO.FileWriter): writes text to a file (UTF-8), replacing it.
using System.IO;
using System.Text;

namespace Java.IO
{
    public class FileWriter
    {
        readonly StreamWriter writer;

        public FileWriter(File file)
        {
            writer = new StreamWriter(file.Path, false, new UTF8Encoding(false));
        }

        public void Write(string text)
        {
            writer.Write(text);
        }

        public void Flush()
        {
            writer.Flush();
        }

        public void Close()
        {
            writer.Dispose();
        }
    }
}
