/*
 * Reads a whole text file asynchronously, defaulting to UTF-8 when no encoding is given.
 */
using System.IO;
using System.Text;
using System.Threading.Tasks;

namespace Oblelin.Engine.IO
{
    public static class FileEx
    {
        private const int DefaultBufferSize = 4096;
        private const FileOptions DefaultOptions = FileOptions.Asynchronous | FileOptions.SequentialScan;

        public static Task<string> ReadAllTextAsync(string path) => ReadAllTextAsync(path, Encoding.UTF8);

        public static async Task<string> ReadAllTextAsync(string path, Encoding encoding)
        {
            // FileShare.Read lets others read, but not write, while the file is open. Both using
            // blocks dispose only after the awaited read completes.
            using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read, DefaultBufferSize, DefaultOptions))
            using (StreamReader reader = new StreamReader(stream, encoding))
                return await reader.ReadToEndAsync();
        }
    }
}
