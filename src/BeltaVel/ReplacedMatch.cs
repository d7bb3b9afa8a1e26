namespace BeltaVel
{
    /// <summary>
    /// One replacement made in a file: Index is where ReplacementText starts in the text after
    /// replacement, OriginalText is the match it took the place of.
    /// </summary>
    public sealed class ReplacedMatch
    {
        public int Index { get; set; }
        public string OriginalText { get; set; }
        public string ReplacementText { get; set; }
    }
}
