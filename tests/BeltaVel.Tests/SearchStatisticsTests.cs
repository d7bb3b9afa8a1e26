/*
 * Checks three things about SearchStatistics. SaveState must store its counts in the registry
 * value Settings under the current user's key, without readable field names. LoadState must bring
 * the counts back. An unreadable value must lead to a count of zero.
 */
using App2;
using Microsoft.Win32;
using Xunit;

namespace BeltaVel.Tests
{
    public class SearchStatisticsTests
    {
        [Fact]
        public void The_trial_count_is_stored_encrypted_and_read_back_and_an_unreadable_store_starts_again()
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey("Software\\grep mode"))
            {
                // The test puts back whatever this machine's trial count was.
                object before = key.GetValue("Settings");
                try
                {
                    new SearchStatistics { numberOfSearches = 29, numberOfMatches = 7 }.SaveState();
                    // The field name must not appear in the stored value, so the counts are not
                    // kept as plain serialised text.
                    Assert.DoesNotContain("numberOfSearches", (string)key.GetValue("Settings"));
                    SearchStatistics loaded = new SearchStatistics();
                    loaded.LoadState();
                    Assert.Equal(29, loaded.numberOfSearches);
                    Assert.Equal(7, loaded.numberOfMatches);

                    key.SetValue("Settings", "not a saved state");
                    // This load meets the unreadable value; the fresh object loaded after it must
                    // then read a count of zero.
                    new SearchStatistics().LoadState();
                    loaded = new SearchStatistics();
                    loaded.LoadState();
                    Assert.Equal(0, loaded.numberOfSearches);
                }
                finally
                {
                    if (before == null)
                    {
                        // Passing false means no exception is thrown if the value is already gone.
                        key.DeleteValue("Settings", false);
                    }
                    else
                    {
                        key.SetValue("Settings", before);
                    }
                }
            }
        }
    }
}
