/*
 * Checks which GroupType options SearchGroup.SuggestedPatterns offers for a selected text, and in
 * what order. The cases cover letters, digits, mixed text, one repeated character and symbols,
 * plus the wording of one option's description.
 */
using System.Linq;
using App2;
using Xunit;

namespace BeltaVel.Tests
{
    public class SearchGroupTests
    {
        /// <summary>
        /// Reads the GroupInfo items of SuggestedPatterns as their Type values, in list order.
        /// </summary>
        private static GroupType[] Options(string literal)
        {
            return new SearchGroup { Literal = literal }.SuggestedPatterns.Cast<GroupInfo>().Select(option => option.Type).ToArray();
        }

        [Fact]
        public void Options_follow_the_kind_of_text_selected()
        {
            GroupType[] any = { GroupType.Any, GroupType.AtLeastOneAny, GroupType.SpecificLengthAny };
            GroupType[] alphaNumeric = { GroupType.SpecificLengthAlphaNumeric, GroupType.AtLeastOneAlphaNumeric, GroupType.AnyAlphaNumeric };
            GroupType[] specific = { GroupType.AnySpecificCharacter, GroupType.AtLeastOneSpecificCharacter };

            Assert.Equal(new[] { GroupType.Literal, GroupType.SpecificLengthCharacter, GroupType.AtLeastOneCharacter, GroupType.AnyCharacter }
                .Concat(alphaNumeric).Concat(any).ToArray(), Options("abc"));
            // Digits made of one repeated character add NumberRange and the specific-character
            // options.
            Assert.Equal(new[] { GroupType.Literal, GroupType.SpecificLengthNumber, GroupType.AtLeastOneNumber, GroupType.AnyNumber, GroupType.NumberRange }
                .Concat(specific).Concat(alphaNumeric).Concat(any).ToArray(), Options("111"));
            // Mixed letters and digits lose both the letter family and the number family.
            Assert.Equal(new[] { GroupType.Literal }.Concat(alphaNumeric).Concat(any).ToArray(), Options("a1"));
            // Letters that differ only in case still count as one repeated character.
            Assert.Equal(new[] { GroupType.Literal, GroupType.SpecificLengthCharacter, GroupType.AtLeastOneCharacter, GroupType.AnyCharacter }
                .Concat(specific).Concat(alphaNumeric).Concat(any).ToArray(), Options("aAa"));
            Assert.Equal(new[] { GroupType.Literal }.Concat(specific).Concat(any).ToArray(), Options("--"));

            // For a letter text, index 1 is SpecificLengthCharacter, and its description carries
            // the length 3.
            GroupInfo exactly = (GroupInfo)new SearchGroup { Literal = "abc" }.SuggestedPatterns[1];
            Assert.Equal("Exactly 3 Alpha Characters", exactly.Description);
        }
    }
}
