// Stand-in for the lzip native plug-in (buffer zlib compression and zip extraction), on System.IO.Compression.
using System;
using System.IO;
using System.IO.Compression;

public class lzip
{
    // zlib stream of the whole buffer; level 0-9 as in zlib.
    public static byte[] compressBuffer(byte[] source, int level)
    {
        var l = level <= 0 ? CompressionLevel.NoCompression : level <= 3 ? CompressionLevel.Fastest : level >= 9 ? CompressionLevel.SmallestSize : CompressionLevel.Optimal;
        using (var ms = new MemoryStream())
        {
            using (var z = new ZLibStream(ms, l, true)) z.Write(source, 0, source.Length);
            return ms.ToArray();
        }
    }

    // Inflates a zlib stream into outBuffer (sized by the caller to the original length); false if the data is bad or does not fill it.
    public static bool decompressBuffer(byte[] source, ref byte[] outBuffer)
    {
        try
        {
            using (var z = new ZLibStream(new MemoryStream(source), CompressionMode.Decompress))
            {
                int total = 0, n;
                while (total < outBuffer.Length && (n = z.Read(outBuffer, total, outBuffer.Length - total)) > 0) total += n;
                return total == outBuffer.Length;
            }
        }
        catch (InvalidDataException) { return false; }
    }

    // Extracts a zip archive into outPath; 1 on success, a negative number on failure. progress counts the entries written.
    public static int decompress_File(string zipArchive, string outPath, ref int progress)
    {
        try
        {
            using (var zip = ZipFile.OpenRead(zipArchive))
            {
                string root = Path.GetFullPath(outPath);
                foreach (var entry in zip.Entries)
                {
                    string dest = Path.GetFullPath(Path.Combine(root, entry.FullName));
                    if (!dest.StartsWith(root, StringComparison.Ordinal)) return -2;
                    if (entry.Name.Length == 0) { Directory.CreateDirectory(dest); continue; }
                    Directory.CreateDirectory(Path.GetDirectoryName(dest));
                    entry.ExtractToFile(dest, true);
                    progress++;
                }
            }
            return 1;
        }
        catch (Exception) { return -1; }
    }
}
