/*
 * Checks how PatternGroupList turns SearchGroups into one regular expression. Each group added
 * with AddReplacingOverlaps becomes a parenthesised capture group in BuildPattern, ordered by
 * Ordinal rather than by the order in which groups were added. One test fixes the text each
 * GroupType yields. Another builds patterns from example texts split into parts and requires an
 * anchored whole match with each part in its own group. A third checks NumberRange against every
 * number from 0 to 2500.
 */
using System.Text.RegularExpressions;
using App2;
using Xunit;

namespace BeltaVel.Tests
{
    public class PatternGroupListTests
    {
        /// <summary>
        /// Builds one group covering the whole literal from position 0; start and end matter only
        /// for NumberRange.
        /// </summary>
        private static string Build(string literal, GroupType type, int start = 0, int end = 0)
        {
            PatternGroupList pattern = new PatternGroupList();
            pattern.AddReplacingOverlaps(new SearchGroup { Ordinal = 0, Sequence = literal.Length, Literal = literal, groupType = type, NumericRangeStart = start, NumericRangeEnd = end });
            return pattern.BuildPattern();
        }

        [Fact]
        public void Each_option_becomes_one_capture_group_with_the_count_its_name_gives()
        {
            Assert.Equal("(abc)", Build("abc", GroupType.Literal));
            // Regex metacharacters such as the dot are escaped, while '!' and '-' stay as typed.
            Assert.Equal(@"(a!b-\.)", Build("a!b-.", GroupType.Literal));
            Assert.Equal("([A-Za-z]*)", Build("abc", GroupType.AnyCharacter));
            Assert.Equal("([A-Za-z]+)", Build("abc", GroupType.AtLeastOneCharacter));
            // The specific-length count is the literal's length, so "abc" gives {3}.
            Assert.Equal("([A-Za-z]{3})", Build("abc", GroupType.SpecificLengthCharacter));
            Assert.Equal("([0-9]*)", Build("123", GroupType.AnyNumber));
            Assert.Equal("([0-9]+)", Build("123", GroupType.AtLeastOneNumber));
            Assert.Equal("([0-9]{3})", Build("123", GroupType.SpecificLengthNumber));
            Assert.Equal("([A-Za-z0-9]*)", Build("a1", GroupType.AnyAlphaNumeric));
            Assert.Equal("([A-Za-z0-9]+)", Build("a1", GroupType.AtLeastOneAlphaNumeric));
            Assert.Equal("([A-Za-z0-9]{2})", Build("a1", GroupType.SpecificLengthAlphaNumeric));
            Assert.Equal("([A-Za-z0-9]*)", Build("a-", GroupType.Any));
            Assert.Equal("([A-Za-z0-9]+)", Build("a-", GroupType.AtLeastOneAny));
            Assert.Equal("([A-Za-z0-9]{2})", Build("a-", GroupType.SpecificLengthAny));
            // Specific-character groups put the literal's repeated character in a class, a letter
            // in both cases, so "aaa" gives [Aa]. A "*" is escaped, and a "-" alone in a class is
            // literal.
            Assert.Equal("([Aa]*)", Build("aaa", GroupType.AnySpecificCharacter));
            Assert.Equal("([Aa]+)", Build("aaa", GroupType.AtLeastOneSpecificCharacter));
            Assert.Equal(@"([\*]+)", Build("**", GroupType.AtLeastOneSpecificCharacter));
            Assert.Equal("([-]*)", Build("--", GroupType.AnySpecificCharacter));

            // The groups are added out of order, yet the one at Ordinal 0 must still be group 1.
            PatternGroupList two = new PatternGroupList();
            two.AddReplacingOverlaps(new SearchGroup { Ordinal = 4, Sequence = 2, Literal = "42", groupType = GroupType.AtLeastOneNumber });
            two.AddReplacingOverlaps(new SearchGroup { Ordinal = 0, Sequence = 3, Literal = "abc", groupType = GroupType.Literal });
            Match match = Regex.Match("abc42", two.BuildPattern());
            Assert.Equal("abc", match.Groups[1].Value);
            Assert.Equal("42", match.Groups[2].Value);
        }

        [Fact]
        public void A_pattern_built_from_an_example_text_matches_it_part_by_part()
        {
            // The ordinals come out as 0, 4, 5, 7 and 8, so the parts sit end to end over the ten
            // characters.
            AssertMatchesPartByPart("2024-01-05",
                new SearchGroup { Literal = "2024", groupType = GroupType.NumberRange, NumericRangeStart = 1990, NumericRangeEnd = 2030 },
                new SearchGroup { Literal = "-", groupType = GroupType.Literal },
                new SearchGroup { Literal = "01", groupType = GroupType.SpecificLengthNumber },
                new SearchGroup { Literal = "-", groupType = GroupType.Literal },
                new SearchGroup { Literal = "05", groupType = GroupType.SpecificLengthNumber });
            // Every regex metacharacter in these literals ( . ( + ) | ) has to be escaped for the
            // whole text to match.
            AssertMatchesPartByPart("v1.2(a+b)|x",
                new SearchGroup { Literal = "v1.2", groupType = GroupType.Literal },
                new SearchGroup { Literal = "(a+b)", groupType = GroupType.Literal },
                new SearchGroup { Literal = "|", groupType = GroupType.Literal },
                new SearchGroup { Literal = "x", groupType = GroupType.AtLeastOneSpecificCharacter });
        }

        /// <summary>
        /// As BuildSearch adds them: each part at its place in the example text.
        /// </summary>
        private static void AssertMatchesPartByPart(string example, params SearchGroup[] parts)
        {
            PatternGroupList pattern = new PatternGroupList();
            int ordinal = 0;
            foreach (SearchGroup part in parts)
            {
                part.Ordinal = ordinal;
                part.Sequence = part.Literal.Length;
                ordinal += part.Sequence;
                pattern.AddReplacingOverlaps(part);
            }
            // Anchoring forces the groups to cover the whole example with nothing between them.
            Match match = Regex.Match(example, "^" + pattern.BuildPattern() + "$");
            Assert.True(match.Success, pattern.BuildPattern());
            for (int index = 0; index < parts.Length; index++)
            {
                // Group 0 is the whole match, so part index i is group i + 1.
                Assert.Equal(parts[index].Literal, match.Groups[index + 1].Value);
            }
        }

        [Fact]
        public void A_number_range_matches_exactly_the_whole_numbers_from_start_to_end()
        {
            // The ranges include a single value, single digits, spans that cross a change in digit
            // count such as 9..10, 99..100 and 909..1090, and spans up to the loop's limit of
            // 2500.
            int[][] ranges =
            {
                new[] { 123, 456 }, new[] { 497, 829 }, new[] { 1899, 2179 }, new[] { 150, 200 }, new[] { 1538, 2000 },
                new[] { 0, 0 }, new[] { 0, 9 }, new[] { 7, 1234 }, new[] { 9, 10 }, new[] { 99, 100 }, new[] { 995, 998 },
                new[] { 100, 399 }, new[] { 1000, 1999 }, new[] { 19, 2491 }, new[] { 1, 2500 }, new[] { 909, 1090 },
            };
            foreach (int[] range in ranges)
            {
                // The literal "5" plays no part here; the class must come from start and end
                // alone.
                Regex regex = new Regex("^" + Build("5", GroupType.NumberRange, range[0], range[1]) + "$");
                for (int number = 0; number <= 2500; number++)
                {
                    bool inRange = number >= range[0] && number <= range[1];
                    // Numbers outside the range must fail too, so a class that is too wide is
                    // caught as well as one that is too narrow.
                    Assert.True(inRange == regex.IsMatch(number.ToString()), range[0] + ".." + range[1] + " on " + number + ": " + regex);
                }
            }
        }
    }
}
