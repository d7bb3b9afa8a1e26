/*
 * Holds the search groups of a pattern and turns them into one regular expression string.
 * AddReplacingOverlaps adds each group and first drops any stored group whose span clashes with
 * it. BuildPattern sorts the groups by Ordinal and emits one parenthesised sub-pattern per group.
 * A number-range group goes through SplitByLength, SplitRanges and SplitRange, which cut an
 * inclusive integer range into pieces that each fit a digit-by-digit pattern;
 * BuildNumberRangePattern then joins those pieces as alternatives. Check GetInvalidRangeError
 * before calling BuildPattern, because a range whose start is above its end makes SplitByLength
 * throw.
 */
using System;
using System.Collections;
using System.Xml.Serialization;

namespace App2
{
    public sealed class PatternGroupList
    {
        /// <summary>
        /// ArrayList is untyped, so XmlSerializer needs this attribute to write and read each item
        /// as a SearchGroup element. The constructor creates the list, and the members below use it
        /// as if it is never null.
        /// </summary>
        [XmlElement(Type = typeof(SearchGroup))]
        public ArrayList Groups = null;
        private string exampleText = null;
        public PatternGroupList()
        {
            Groups = new System.Collections.ArrayList();

        }

        /// <summary>
        /// Returns null instead of throwing when the item at index is not a SearchGroup. An index
        /// outside 0..Count-1 makes the ArrayList indexer throw.
        /// </summary>
        public SearchGroup GetGroup
            (int
                 index)
        {
            return
                Groups[index] as SearchGroup;
        }

        public string ExampleText
        {
            get
            {
                return exampleText;
            }
            set
            {
                exampleText = value;
            }
        }

        public int GetCount()
        {
            return Groups.Count;
        }
        public void ClearGroups()
        {
            Groups.Clear();
        }
        /// <summary>
        /// A group covers Ordinal up to, but not including, Ordinal + Sequence. Any stored group
        /// whose span overlaps the new one, or that starts at the same Ordinal, is removed before
        /// the new group is appended. Spans that only touch are both kept. For example, an existing
        /// group with Ordinal 5 and Sequence 3 ends before 8, so a new group at Ordinal 8 fails all
        /// five tests and both groups remain.
        /// </summary>
        public void AddReplacingOverlaps(SearchGroup
            group)
        {
            // Walks backwards so that RemoveAt only shifts items that were already visited.
            for (int
                index = Groups.Count - 1; index >= 0; index--)
            {
                bool overlaps = false;
                SearchGroup
                    existing = Groups[index] as SearchGroup;
                // The first two tests catch the stored group's start or end falling strictly
                // inside the new span; the next two tests catch the reverse.
                if (existing.Ordinal > group.Ordinal && existing.Ordinal < group.Ordinal + group.Sequence)
                {
                    overlaps = true;
                }
                if (existing.Ordinal + existing.Sequence > group.Ordinal && existing.Ordinal + existing.Sequence < group.Ordinal + group.Sequence)
                {
                    overlaps = true;
                }
                if (group.Ordinal > existing.Ordinal && group.Ordinal < existing.Ordinal + existing.Sequence)
                {
                    overlaps = true;
                }
                if (group.Ordinal + group.Sequence > existing.Ordinal && group.Ordinal + group.Sequence < existing.Ordinal + existing.Sequence)
                {
                    overlaps = true;
                }
                // Equal starts count as an overlap even when no strict test fires. Two groups with
                // the same Ordinal and the same Sequence pass every test above.
                if (group.Ordinal == existing.Ordinal)
                {
                    overlaps = true;
                }
                if (overlaps)
                {
                    Groups.RemoveAt(index);
                }
            }

            // The new group always goes at the end of the list; BuildPattern restores Ordinal
            // order with its sort.
            Groups.Add(group);
        }
        #region Misc functions
        /// <summary>
        /// Orders groups by Ordinal, ascending. Equal Ordinals compare as 0, so the sort decides
        /// their relative order. The casts throw InvalidCastException if the list holds anything
        /// other than a SearchGroup.
        /// </summary>
        private sealed class GroupStartComparer : System.Collections.IComparer
        {
            int System.Collections.IComparer.Compare(object x, object y)
            {
                SearchGroup first = (SearchGroup)x;
                SearchGroup second = (SearchGroup)y;
                if (first.Ordinal > second.Ordinal)
                {
                    return (1);
                }
                else if (first.Ordinal < second.Ordinal)
                {
                    return (-1);
                }
                else
                {
                    return (0);
                }
            }

        }
        /// <summary>
        /// Returns the message for the first NumberRange group whose start is above its end, or an
        /// empty string when no such group exists. An equal start and end passes, and other group
        /// types are not checked.
        /// </summary>
        public string GetInvalidRangeError()
        {
            foreach (SearchGroup
                group in Groups)
            {
                if (group.groupType == BeltaVel.GroupType.NumberRange)
                {
                    if ((group.NumericRangeStart > group.NumericRangeEnd))
                    {
                        return ("Alphabet range requires that the enxd of the range is greater than the start of the range. Range start " + group.NumericRangeStart.ToString() + " is greater than range end " + group.NumericRangeEnd.ToString() + System.Environment.NewLine + "Check your settings and try again.");
                    }
                }
            }

            return ("");
        }
        /// <summary>
        /// The result has no anchors, so it can match anywhere in the input. The sort reorders
        /// Groups itself, so after this call GetGroup indexes follow Ordinal order.
        /// </summary>
        public string BuildPattern()
        {
            // Sort the groups by their position first.
            string
                pattern = "";
            if (Groups != null)
            {
                Groups.Sort(new PatternGroupList.GroupStartComparer
                    ());
            }
            foreach (SearchGroup
                group in Groups)
            {
                string
                    literal = group.Literal;
                // Each group becomes one capture group, so BuildReplace can refer to it by number.
                pattern += "(";
                // A group type with no case here leaves an empty capture group "()", which matches
                // the empty string.
                switch (group.groupType)
                {
                    case BeltaVel.GroupType.Literal:
                        // literal character(s)
                        pattern += System.Text.RegularExpressions.Regex.Escape(literal);
                        break;
                    case BeltaVel.GroupType.AnyCharacter:
                        // any character(s)
                        pattern += @"[A-Za-z]*";
                        break;
                    case BeltaVel.GroupType.AnyNumber:
                        // any number(s)
                        pattern += @"[0-9]*";
                        break;
                    case BeltaVel.GroupType.AnyAlphaNumeric:
                        // any combination of alpha numerics
                        pattern += @"[A-Za-z0-9]*";
                        break;
                    case BeltaVel.GroupType.AtLeastOneCharacter:
                        // one character or more
                        pattern += @"[A-Za-z]+";
                        break;
                    case BeltaVel.GroupType.AtLeastOneNumber:
                        // at least one number
                        pattern += @"[0-9]+";
                        break;
                    case BeltaVel.GroupType.AtLeastOneAlphaNumeric:
                        // at least one character or number
                        pattern += @"[A-Za-z0-9]+";
                        break;
                    // The length comes from how long the Literal is, not from what it contains. A
                    // Literal of "007" gives [0-9]{3}.
                    case BeltaVel.GroupType.SpecificLengthCharacter:
                        // specific length of characters
                        pattern += @"[A-Za-z]{" + group.Literal.Length.ToString() + "}";
                        break;
                    case BeltaVel.GroupType.SpecificLengthNumber:
                        // specific length of numbers (good for maintaining leading zeros on numbers)
                        pattern += @"[0-9]{" + group.Literal.Length.ToString() + "}";
                        break;
                    case BeltaVel.GroupType.SpecificLengthAlphaNumeric:
                        // specific length of characters or numbers
                        pattern += @"[A-Za-z0-9]{" + group.Literal.Length.ToString() + "}";
                        break;
                    // The alternatives from BuildNumberRangePattern stay inside this group's
                    // parentheses. Their "|" therefore does not split the whole pattern, and each
                    // group still adds exactly one capture group.
                    case BeltaVel.GroupType.NumberRange:
                        pattern += BuildNumberRangePattern(group.NumericRangeStart, group.NumericRangeEnd);
                        break;
                    case BeltaVel.GroupType.Any:
                        pattern += @"[A-Za-z0-9]*";
                        break;
                    case BeltaVel.GroupType.AtLeastOneAny:
                        pattern += @"[A-Za-z0-9]+";
                        break;
                    case BeltaVel.GroupType.SpecificLengthAny:
                        pattern += @"[A-Za-z0-9]{" + group.Literal.Length.ToString() + "}";
                        break;
                    // Only the first character of the literal is used. Any other character than a
                    // letter is escaped, so that it stands for itself in the [ ] class.
                    case BeltaVel.GroupType.AtLeastOneSpecificCharacter:
                        // An empty Literal makes literal[0] throw IndexOutOfRangeException. A
                        // letter yields a class with both cases, so "a" becomes [Aa]+, while "."
                        // becomes [\.]+.
                        if (Char.IsLetter(literal[0]))
                        {
                            pattern += "[" + literal.Substring(0, 1).ToUpper() + literal.Substring(0, 1).ToLower() + "]+";
                        }
                        else
                        {
                            pattern += "[" + System.Text.RegularExpressions.Regex.Escape(literal.Substring(0, 1)) + "]+";
                        }
                        break;
                    case BeltaVel.GroupType.AnySpecificCharacter:
                        if (Char.IsLetter(literal[0]))
                        {
                            pattern += "[" + literal.Substring(0, 1).ToUpper() + literal.Substring(0, 1).ToLower() + "]*";
                        }
                        else
                        {
                            pattern += "[" + System.Text.RegularExpressions.Regex.Escape(literal.Substring(0, 1)) + "]*";
                        }
                        break;
                }
                pattern += ")";
            }
            return (pattern);
        }

        /// <summary>
        /// Splits an inclusive range into bands whose numbers share a digit count, so each band can
        /// be written digit by digit. For 7..250, step 0 emits 7..9 and moves current to 10. Step 1
        /// emits 10..99 and moves current to 100. The last band is 100..250.
        /// </summary>
        private NumericRange[] SplitByLength(int
            start, int end)
        {
            if (start > end)
            {
                throw new System.Exception("False route in SplitByLength");
            }

            System.Collections.ArrayList
                ranges = new System.Collections.ArrayList();
            string
                startText = start.ToString();
            string
                endText = end.ToString();
            if (startText.Length == endText.Length)
            {
                //Range starts and ends in same length digit.  Add the initial range to the array.
                NumericRange
                    range = new NumericRange
                        ();
                range.Start = start;
                range.End = end;
                ranges.Add(range);
            }
            else
            {
                int
                    lengthDifference = endText.Length - startText.Length;
                int
                    current = start;
                for (int
                     step = 0; step < lengthDifference; step++)
                {
                    // We need to create a multitude of start and end values
                    // To represent any numbers with a length of startText.Length to endText.Length - 1
                    string
                        nines = "";
                    // Builds the largest number with as many digits as current, such as 99 when
                    // current is 10.
                    for (int
                         digit = 0; digit < current.ToString().Length; digit++)
                    {
                        nines += "9";
                    }
                    NumericRange
                        range = new NumericRange
                            ();
                    range.Start = current;
                    range.End = Convert.ToInt32(nines);
                    ranges.Add(range);
                    current = Convert.ToInt32(nines) + 1;
                }
                NumericRange
                    lastRange = new NumericRange
                        ();
                lastRange.Start = current;
                lastRange.End = end;
                ranges.Add(lastRange);
            }

            NumericRange[]
                result = new NumericRange[ranges.Count];
            for (int
                index = 0; index < ranges.Count; index++)
            {
                result[index] = ranges[index] as NumericRange;
            }
            return (result);
        }
        /// <summary>
        /// Compares every character without stopping early; an empty text gives true.
        /// </summary>
        private bool AllCharsEqual(string
            text, string character)
        {
            bool
                allEqual = true;
            for (int
                index = 0; index < text.Length; index++)
            {
                if (text[index].ToString() != character)
                {
                    allEqual = false;
                }
            }
            return (allEqual);
        }
        /// <summary>
        /// Recursively cuts start..end, two numbers with the same digit count, into pieces that
        /// BuildNumberRangePattern can write position by position. Each call appends one piece
        /// beginning at start and recurses on the rest, so ranges stays in ascending order. For
        /// 123..456 the pieces are 123..129, 130..199, 200..399, 400..449, 450..455 and 456..456.
        /// </summary>
        private void SplitRange(int
            start, int end, ref System.Collections.ArrayList ranges)
        {
            if (start > end)
            {
                return;
            }

            string
                startText = start.ToString();
            string
                endText = end.ToString();
            string
                startTail = startText.Substring(1, startText.Length - 1);
            string
                endTail = endText.Substring(1, endText.Length - 1);
            // A one-digit range such as 3..7 already fits a single class, [3-7].
            if (startText.Length == 1)
            {
                NumericRange
                    singleDigit = new NumericRange
                        ();
                singleDigit.Start = start;
                singleDigit.End = end;
                ranges.Add(singleDigit);
                return;
            }
            if (start == end)
            {
                NumericRange
                    singleValue = new NumericRange
                        ();
                singleValue.Start = start;
                singleValue.End = end;
                ranges.Add(singleValue);
                return;
            }
            // A start whose tail is all zeros and an end whose tail is all nines, such as
            // 100..399, form one piece, written as [1-3][0-9]{2}.
            if (AllCharsEqual(startTail, "0"))
            {
                if (AllCharsEqual(endTail, "9"))
                {
                    NumericRange
                        fullSpan = new NumericRange
                            ();
                    fullSpan.Start = start;
                    fullSpan.End = end;
                    ranges.Add(fullSpan);
                    return;
                }
            }

            string
                boundary = "";
            int
                lastNonZero = 0;
            // Finds the rightmost non-zero digit of start, not counting the first digit.
            // lastNonZero stays 0 when every later digit is zero.
            for (int
                position = startText.Length - 1; position > 0; position--)
            {
                char
                    digit = startText[position];
                if (digit.ToString() != "0")
                {
                    lastNonZero = position;
                    break;
                }
            }
            string
                prefix = "";
            string
                zeros = "";
            if (lastNonZero > 0)
            {
                prefix = startText.Substring(0, lastNonZero - 1);
                for (int
                     position = startText.Length; position > lastNonZero; position--)
                {
                    zeros += "0";
                }
                // Adds one to the digit left of that position and zeroes everything after it,
                // giving the next round number. 123 gives 130, and 130 gives 200.
                boundary = (Convert.ToInt32(prefix + startText[lastNonZero - 1]) + 1).ToString() + zeros;
            }
            if (boundary.Length == 0)
            {
                boundary = "1";
            }
            // When that round number would go past end, or when start's tail is all zeros, the
            // piece is cut at end's first digit that is larger than start's. The cut keeps end's
            // prefix up to that digit, lowers the digit by one and fills the rest with nines. For
            // 200..456 the cut is 399. For 450..456 rounding would give 500, so the cut is 455.
            if (Convert.ToInt32(boundary) - 1 > end || lastNonZero == 0)
            {
                int
                    firstDifference = 0;
                prefix = "";
                zeros = "";
                for (int
                     position = 0; position < startText.Length; position++)
                {
                    char
                        endDigit = endText[position];
                    if (Convert.ToInt32(endDigit.ToString()) > Convert.ToInt32(startText[position].ToString()))
                    {
                        firstDifference = position;
                        break;
                    }
                }
                prefix = endText.Substring(0, firstDifference);
                for (int
                     position = endText.Length - 1; position > firstDifference; position--)
                {
                    zeros += "9";
                }
                boundary = prefix + (Convert.ToInt32(endText[firstDifference].ToString()) - 1).ToString() + zeros;
                NumericRange
                    headRange = new NumericRange
                        ();
                headRange.Start = start;
                headRange.End = Convert.ToInt32(boundary);
                ranges.Add(headRange);
                SplitRange(Convert.ToInt32(boundary) + 1, end, ref ranges);
                return;
            }

            // Otherwise the piece runs up to just below the round number, such as 123..129, and
            // the recursion starts at the round number.
            NumericRange
                partRange = new NumericRange
                    ();
            partRange.Start = start;
            partRange.End = Convert.ToInt32(boundary) - 1;
            ranges.Add(partRange);
            SplitRange(Convert.ToInt32(boundary), end, ref ranges);
        }
        /// <summary>
        /// Runs SplitRange over each length band in turn and flattens all the pieces into one
        /// ascending array.
        /// </summary>
        private NumericRange[] SplitRanges(int
            start, int end, NumericRange[] lengthRanges)
        {
            System.Collections.ArrayList
                ranges = new System.Collections.ArrayList();
            foreach (NumericRange
                lengthRange in lengthRanges)
            {
                SplitRange(lengthRange.Start, lengthRange.End, ref ranges);
            }
            NumericRange[]
                result = new NumericRange[ranges.Count];
            for (int
                index = 0; index < ranges.Count; index++)
            {
                result[index] = ranges[index] as NumericRange;
            }
            return (result);
        }
        /// <summary>
        /// Every piece has a Start and an End of equal length, so low and high can be indexed
        /// together. The pieces are reversed so that higher numbers, which are also the longer
        /// ones, are tried first. The regex engine takes the first alternative that matches, so in
        /// 7..250 the input 250 is matched whole, not as 25 or 2. For 123..456 the result is
        /// 456|45[0-5]|4[0-4][0-9]|[2-3][0-9]{2}|1[3-9][0-9]|12[3-9].
        /// </summary>
        private string BuildNumberRangePattern(int
            start, int end)
        {
            string
                pattern = "";
            NumericRange[]
                lengthRanges = SplitByLength(start, end);
            NumericRange[]
                ranges = SplitRanges(start, end, lengthRanges);
            Array.Reverse(ranges);

            foreach (NumericRange
                range in ranges)
            {
                string
                    low = range.Start.ToString();
                string
                    high = range.End.ToString();
                string
                    previousClass = "";
                int
                    repeat = 1;
                for (int
                    position = 0; position < low.Length; position++)
                {
                    // A digit that is the same at both ends is written literally; a digit that
                    // differs becomes a class running from the low digit to the high one.
                    if (low[position] == high[position])
                    {
                        pattern += low[position].ToString();
                    }
                    else
                    {
                        string
                            digitClass = "[" + low[position].ToString() + "-" + high[position].ToString() + "]";
                        // A repeated class is counted instead of written again. The pending count
                        // is written as {n} when a different class starts or at the last digit, so
                        // 200..399 gives [2-3][0-9]{2}.
                        if (digitClass != previousClass)
                        {
                            if (repeat > 1)
                            {
                                pattern += "{" + repeat.ToString() + "}";
                            }
                            pattern += digitClass;
                            repeat = 1;
                        }
                        else
                        {
                            repeat++;
                        }

                        if (repeat > 1 && position == low.Length - 1)
                        {
                            pattern += "{" + repeat.ToString() + "}";
                            repeat = 0;
                        }
                        previousClass = digitClass;
                    }
                }
                pattern += "|";
            }
            // Removes the separator the loop leaves after the last alternative.
            pattern = pattern.TrimEnd('|');
            return (pattern);
        }
        #endregion

        /// <summary>
        /// An inclusive range of integers: both Start and End belong to it.
        /// </summary>
        public sealed class NumericRange
        {
            public int Start;
            public int End;
        }
    }
}
