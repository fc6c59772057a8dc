/*
 * Stores save entries as a zip archive on disk and reads them back. WriteFile opens or creates the
 * file, and Encode replaces every existing entry with the given ones. ReadFile loads into byte
 * arrays the entries that pass an optional name filter.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Threading.Tasks;

namespace Oblelin.Game.SaveLoad
{
    public static class SavefileEncoder
    {
        private static async Task Encode(Stream outputStream, IEnumerable<SaveEntry> content)
        {
            // Update mode lets one archive both delete the old entries and write new ones.
            // leaveOpen leaves the file stream to the caller.
            using var zipStream = new ZipArchive(outputStream, ZipArchiveMode.Update, leaveOpen: true);

            // Delete all preexisting entries in the zip archive
            // Can happen if the savefile were to already exist
            var entries = new List<ZipArchiveEntry>(zipStream.Entries);
            // The entries are copied into a list first, because deleting them changes the
            // archive's own collection during the loop.
            foreach (var entry in entries)
            {
                entry.Delete();
            }

            foreach (var saveContent in content)
            {
                var entry = zipStream.CreateEntry(saveContent.Name);
                // The entry stream is not disposed before the next entry is created; in Update mode
                // the entries are kept in memory and disposing the archive writes them all.
                var entryStream = entry.Open();
                var entryContent = saveContent;
                // A null payload is written as a zero-length entry.
                if (entryContent.Data == null)
                {
                    entryContent.Data = System.Array.Empty<byte>();
                }

                await entryStream.WriteAsync(entryContent.Data, 0, entryContent.Data.Length);
                await entryStream.FlushAsync();
            }
        }

        private static async Task<IReadOnlyList<SaveEntry>> Decode(Stream inputStream, HashSet<string> entryNames)
        {
            var output = new List<SaveEntry>();
            using var zipStream = new ZipArchive(inputStream, ZipArchiveMode.Read, leaveOpen: true);
            foreach (var zipEntry in zipStream.Entries)
            {
                // The filter matches the entry's Name, which has no folder part, while the stored
                // name is FullName. A null filter keeps every entry.
                if (entryNames != null && !entryNames.Contains(zipEntry.Name))
                {
                    continue;
                }

                var entry = new SaveEntry { Name = zipEntry.FullName };
                var entryStream = zipEntry.Open();
                entry.Data = new byte[zipEntry.Length];

                var offset = 0;
                // ReadAsync may return fewer bytes than asked, so reading loops until the buffer
                // is full or the stream ends. A short stream leaves the rest of the buffer zero.
                while (offset < entry.Data.Length)
                {
                    var read = await entryStream.ReadAsync(entry.Data, offset, entry.Data.Length - offset);
                    if (read == 0)
                    {
                        break;
                    }

                    offset += read;
                }

                output.Add(entry);
            }

            return output;
        }

        public static async Task<List<SaveEntry>> ReadFile(string fullPath, HashSet<string> entryNames = null)
        {
            using var filestream = File.OpenRead(fullPath);
            var entries = await Decode(filestream, entryNames);

            var list = new List<SaveEntry>(entries.Count);
            foreach (var entry in entries)
            {
                list.Add(entry);
            }

            return list;
        }

        public static async Task WriteFile(string fullPath, IEnumerable<SaveEntry> entries)
        {
            // OpenOrCreate keeps any existing file content, which is why Encode deletes the old
            // entries first.
            using var fileStream = new FileStream(fullPath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite, 4096, FileOptions.Asynchronous);
            await Encode(fileStream, entries);
        }
    }
}
