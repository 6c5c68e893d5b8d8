using System.IO;
using System.IO.Compression;

/// <summary>
/// Unpacks the gzipped dialogue database
/// </summary>
public static class ZipHelper
{
    /// <summary>
    /// Decompresses X.json.gz into X.json in the same folder
    /// </summary>
    public static void Decompress(FileInfo fileToDecompress)
    {
        string decompressedFilePath = fileToDecompress.FullName.Remove(fileToDecompress.FullName.Length - fileToDecompress.Extension.Length);

        using (FileStream compressedFileStream = fileToDecompress.OpenRead())
        using (GZipStream decompressionStream = new GZipStream(compressedFileStream, CompressionMode.Decompress))
        using (FileStream decompressedFileStream = File.Create(decompressedFilePath))
        {
            decompressionStream.CopyTo(decompressedFileStream);
        }
    }
}
