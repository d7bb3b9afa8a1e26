using BeltaVel;

namespace App2
{
    /// <summary>
    /// One option offered for a pattern part: the text shown in the option list and the group type
    /// it selects.
    /// </summary>
    public sealed class GroupInfo
    {
        public string Description { get; set; }
        public GroupType Type { get; set; }
    }
}
