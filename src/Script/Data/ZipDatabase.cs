/*
 * Finds the zip file that holds a hash: hashFileDatas maps the hash to an index into zipFileNames,
 * giving -1 or an empty string when absent.
 */
using System.Collections.Generic;

public class ZipDatabase
{
    public string[] zipFileNames;
    public Dictionary<string, int> hashFileDatas;

    public int GetZipFileIndex(string hash)
    {
        int index;
        if (hashFileDatas.TryGetValue(hash, out index) == true)
        {
            return index;
        }

        return -1;
    }

    public string GetZipFileName(string hash)
    {
        if (hashFileDatas.ContainsKey(hash) == true)
            return zipFileNames[hashFileDatas[hash]];

        return string.Empty;
    }
}
