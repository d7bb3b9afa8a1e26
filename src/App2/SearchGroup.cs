/*
 * Holds one group of a search pattern, either a literal piece of text or a broader pattern type,
 * and offers the pattern choices that fit that text. SuggestedPatterns scans Literal for digits
 * and letters, checks whether it repeats one character ignoring case, and builds GroupInfo entries
 * in a fixed order, with the literal choice always first. IsAllSameCharacter is the helper for the
 * repeat test. The computed list is skipped by XmlSerializer.
 */
using System;
using System.Collections;
using System.Xml.Serialization;
using BeltaVel;

namespace App2
{
    public sealed class SearchGroup
    {
        public int Ordinal;
        public int Sequence;

        /// <summary>
        /// New groups start as literals, and a drop-down index of -1 matches no entry.
        /// </summary>
        public SearchGroup()
        {
            SelectedDropDownIndex = -1;
            groupType = GroupType.Literal;
        }
        public GroupType groupType { get; set; }
        public string Literal { get; set; }
        public int NumericRangeStart { get; set; }
        public int NumericRangeEnd { get; set; }
        public string CharacterRangeStart { get; set; }
        public string CharacterRangeEnd { get; set; }
        public int SelectedDropDownIndex { get; set; }
        /// <summary>
        /// Returns true when every character, taken as a one-character string, equals splitChar. An
        /// empty inputString returns true, and a splitChar longer than one character makes any
        /// non-empty input false.
        /// </summary>
        bool IsAllSameCharacter(string inputString, string splitChar)
        {
            bool allSame = true;
            for (int index = 0; index < inputString.Length; index++)
            {
                if (inputString[index].ToString() != splitChar)
                {
                    allSame = false;
                }
            }
            return allSame;
        }

        /// <summary>
        /// Rebuilt from Literal on each read. Literal must be non-null and at least one character
        /// long, since ToCharArray and Substring(0, 1) below run whatever the text.
        /// </summary>
        [XmlIgnore]
        public ArrayList SuggestedPatterns
        {
            get
            {
                // char.IsNumber also accepts non-ASCII numeric characters. Punctuation or spaces
                // set neither flag.
                bool hasNumber = false;
                bool hasLetter = false;
                ArrayList options = new ArrayList();
                foreach (char character in Literal.ToCharArray())
                {
                    if (char.IsNumber(character))
                    {
                        hasNumber = true;
                    }
                    if (char.IsLetter(character))
                    {
                        hasLetter = true;
                    }
                }

                // For "123" the result is the literal, four number options, three alphanumeric and
                // three any-character options, eleven entries in all.
                if (hasNumber == true && hasLetter == false)
                {
                    GroupInfo exactLengthNumber = new GroupInfo();
                    GroupInfo atLeastOneNumber = new GroupInfo();
                    GroupInfo anyNumber = new GroupInfo();
                    GroupInfo numberRange = new GroupInfo();

                    exactLengthNumber.Description = "Exactly " + Literal.Length.ToString() + " Number Characters";
                    exactLengthNumber.Type = GroupType.SpecificLengthNumber;
                    options.Add(exactLengthNumber);

                    atLeastOneNumber.Description = "At Least One Number Character";
                    atLeastOneNumber.Type = GroupType.AtLeastOneNumber;
                    options.Add(atLeastOneNumber);

                    anyNumber.Description = "Any Number Characters";
                    anyNumber.Type = GroupType.AnyNumber;
                    options.Add(anyNumber);

                    numberRange.Description = "A Number Range";
                    numberRange.Type = GroupType.NumberRange;
                    options.Add(numberRange);

                }
                // Letter options need letters and no digits, so mixed text like "a1" skips both
                // the number and letter blocks and gets only the alphanumeric and any-character
                // choices.
                if (hasNumber == false)
                {
                    if (hasLetter == true)
                    {
                        //We need the non-casesensitive add letter options
                        GroupInfo exactLengthCharacter = new GroupInfo();
                        GroupInfo atLeastOneCharacter = new GroupInfo();
                        GroupInfo anyCharacter = new GroupInfo();

                        exactLengthCharacter.Description = "Exactly " + Literal.Length.ToString() + " Alpha Characters";
                        exactLengthCharacter.Type = GroupType.SpecificLengthCharacter;
                        options.Add(exactLengthCharacter);

                        atLeastOneCharacter.Description = "At Least One Alpha Character";
                        atLeastOneCharacter.Type = GroupType.AtLeastOneCharacter;
                        options.Add(atLeastOneCharacter);

                        anyCharacter.Description = "Any Characters";
                        anyCharacter.Type = GroupType.AnyCharacter;
                        options.Add(anyCharacter);

                    }
                }
                // Both sides are uppercased so "aA" counts as one repeated character, yet the
                // descriptions show the first character in its original case. Text like "--" gets
                // only these two, the three any-character options and the literal: six entries.
                if (IsAllSameCharacter(Literal.ToUpper(), Literal.Substring(0, 1).ToUpper()))
                {
                    GroupInfo anySpecificCharacter = new GroupInfo();
                    anySpecificCharacter.Type = GroupType.AnySpecificCharacter;
                    anySpecificCharacter.Description = "Any '" + Literal.Substring(0, 1) + "' Characters";
                    options.Add(anySpecificCharacter);

                    GroupInfo atLeastOneSpecificCharacter = new GroupInfo();
                    atLeastOneSpecificCharacter.Type = GroupType.AtLeastOneSpecificCharacter;
                    atLeastOneSpecificCharacter.Description = "At Least One Character = " + Literal.Substring(0, 1);
                    options.Add(atLeastOneSpecificCharacter);

                }
                if (hasNumber == true || hasLetter == true)
                {
                    GroupInfo exactLengthAlphaNumeric = new GroupInfo();
                    GroupInfo atLeastOneAlphaNumeric = new GroupInfo();
                    GroupInfo anyAlphaNumeric = new GroupInfo();

                    exactLengthAlphaNumeric.Description = "Exactly " + Literal.Length.ToString() + " AlphaNumeric Characters";
                    exactLengthAlphaNumeric.Type = GroupType.SpecificLengthAlphaNumeric;
                    options.Add(exactLengthAlphaNumeric);

                    atLeastOneAlphaNumeric.Description = "At Least One AlphaNumeric Character";
                    atLeastOneAlphaNumeric.Type = GroupType.AtLeastOneAlphaNumeric;
                    options.Add(atLeastOneAlphaNumeric);

                    anyAlphaNumeric.Description = "Any AlphaNumeric Characters";
                    anyAlphaNumeric.Type = GroupType.AnyAlphaNumeric;
                    options.Add(anyAlphaNumeric);

                }
                // Added for every Literal, so the list holds at least four entries counting the
                // literal.
                GroupInfo anyOption = new GroupInfo();
                GroupInfo atLeastOneAnyOption = new GroupInfo();
                GroupInfo specificLengthAnyOption = new GroupInfo();

                anyOption.Description = "Any Characters";
                anyOption.Type = GroupType.Any;
                options.Add(anyOption);

                atLeastOneAnyOption.Description = "At Least One Characters";
                atLeastOneAnyOption.Type = GroupType.AtLeastOneAny;
                options.Add(atLeastOneAnyOption);

                specificLengthAnyOption.Description = Literal.Length.ToString() + " Characters";
                specificLengthAnyOption.Type = GroupType.SpecificLengthAny;
                options.Add(specificLengthAnyOption);

                //This logic point is the success branch that lets the Literal become the 1st item in the list
                //Keep this as the last block of code before the return

                GroupInfo literalOption = new GroupInfo();
                literalOption.Description = "Literal '" + Literal + "'";
                literalOption.Type = GroupType.Literal;
                // Inserting at 0 shifts every option added above down one position.
                options.Insert(0, literalOption);

                return options;
            }
        }
    }
}
