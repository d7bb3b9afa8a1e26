namespace BeltaVel
{
    /// <summary>
    /// What one part of a built search pattern matches; PatternGroupList.BuildPattern turns each
    /// into its regular expression.
    /// </summary>
    public enum GroupType
    {
        Literal,
        AnyCharacter,
        AnyNumber,
        AnyAlphaNumeric,
        AtLeastOneCharacter,
        AtLeastOneNumber,
        AtLeastOneAlphaNumeric,
        SpecificLengthCharacter,
        SpecificLengthNumber,
        SpecificLengthAlphaNumeric,
        NumberRange,
        Any,
        AtLeastOneAny,
        SpecificLengthAny,
        AtLeastOneSpecificCharacter,
        AnySpecificCharacter
    }
}
