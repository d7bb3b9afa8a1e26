namespace App2
{
    /// <summary>
    /// A folder a search looks in. Saved with the searches, so it has a parameterless constructor.
    /// </summary>
    public sealed class FolderToSearch
    {
        public FolderToSearch()
        {
        }

        public FolderToSearch(string folder)
        {
            Folder = folder;
        }

        public string Folder { get; set; }
    }

    /// <summary>
    /// A file name pattern such as "*.txt" that selects the files a search reads.
    /// </summary>
    public sealed class ExtensionFilter
    {
        public ExtensionFilter()
        {
        }

        public ExtensionFilter(string extension)
        {
            Extension = extension;
        }

        public string Extension { get; set; }
    }

    /// <summary>
    /// A capture group of a built pattern as BuildReplace uses it: index is its 1-based group
    /// number, and when isAssigned its literal stands in the replacement text at
    /// PositionInReplaceString.
    /// </summary>
    public sealed class ReplaceGroupItem
    {
        public int index { get; set; }
        public SearchGroup regexGroup { get; set; }
        public bool isAssigned { get; set; }
        public int PositionInReplaceString { get; set; }
    }
}
