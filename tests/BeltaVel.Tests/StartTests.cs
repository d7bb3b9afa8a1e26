/*
 * Checks that every component URI found in the program assembly has a compiled BAML entry in its
 * BeltaVel.g.resources, so loading any of those components finds its markup.
 */
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Text.RegularExpressions;
using App2;
using Xunit;

namespace BeltaVel.Tests
{
    public sealed class StartTests
    {
        [Fact]
        public void Every_component_the_program_loads_has_its_baml()
        {
            Assembly program = typeof(SearchViewModel).Assembly;
            string[] bamls;
            using (ResourceReader reader = new ResourceReader(program.GetManifestResourceStream("BeltaVel.g.resources")))
                bamls = reader.Cast<DictionaryEntry>().Select(entry => ((string)entry.Key).ToLowerInvariant()).ToArray();

            // The URIs are user strings of the assembly, stored as UTF-16 at either byte alignment.
            byte[] bytes = File.ReadAllBytes(program.Location);
            // The second decoding starts one byte later, which catches strings stored at odd
            // offsets.
            string strings = Encoding.Unicode.GetString(bytes) + Encoding.Unicode.GetString(bytes, 1, bytes.Length - 1);
            // Both the URI paths and the resource keys are lower-cased before they are compared.
            string[] loaded = Regex.Matches(strings, @"/BeltaVel;component/([\w/]+)\.xaml").Cast<Match>()
                .Select(match => match.Groups[1].Value.ToLowerInvariant() + ".baml").Distinct().ToArray();

            // Without this check, finding no URIs at all would let the next assert pass.
            Assert.Contains("mainwindow.baml", loaded);
            Assert.Empty(loaded.Except(bamls));
        }
    }
}
