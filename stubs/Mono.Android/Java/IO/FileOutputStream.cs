// Stand-in for Mono.Android (Java.IO.FileOutputStream): writes bytes to a file, replacing it.
using System.IO;

namespace Java.IO
{
    public class FileOutputStream
    {
        readonly FileStream stream;

        public FileOutputStream(File file)
        {
            stream = new FileStream(file.Path, FileMode.Create, FileAccess.Write);
        }

        /// <summary>
        /// Bytes are buffered until Flush or Close; Java's FileOutputStream writes them at once.
        /// </summary>
        public void Write(byte[] buffer)
        {
            stream.Write(buffer, 0, buffer.Length);
        }

        public void Flush()
        {
            stream.Flush();
        }

        public void Close()
        {
            stream.Dispose();
        }
    }
}
