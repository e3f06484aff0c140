/*
 * Sets the version code and age of the service's first AppInfo entry, then checks what the app
 * shows right after start: a prompt, the store page opened directly, or nothing.
 */
using System.Text.Json.Nodes;
using Xunit;

namespace Connect.Driver.Tests
{
    public class VersionCheckTests
    {
        static void Version(JsonObject seed, int code, int ageDays)
        {
            seed["AppInfo"][0]["VersionCode"] = code;
            seed["AppInfo"][0]["AgeDays"] = ageDays;
        }

        [Fact]
        public void ANewerVersionAsksAndUpdateOpensTheStorePage()
        {
            // Code 21 at 3 days old prompts with Update and Cancel, and accepting opens the store
            // page.
            var phone = TestPhone.StartWithService(seed => Version(seed, 21, 3));

            Assert.Contains("ALERT New Version Available | New version of eROD Driver App is available. Please click on update button to get latest version. | Update / Cancel", phone.Screen());
            Assert.Contains("OPENED market://details?id=connect.driver", phone.Do("accept"));
        }

        [Fact]
        public void AVersionFifteenDaysOldUpdatesWithoutAsking()
        {
            // Code 21 at 15 days opens the store page with no alert at all.
            var screen = TestPhone.StartWithService(seed => Version(seed, 21, 15)).Screen();

            Assert.Contains("OPENED market://details?id=connect.driver", screen);
            Assert.DoesNotContain("ALERT", screen);
        }

        [Fact]
        public void TheSameVersionAsksNothing()
        {
            // Code 20 leads to no prompt and opens no page.
            var screen = TestPhone.StartWithService(seed => Version(seed, 20, 30)).Screen();

            Assert.DoesNotContain("ALERT", screen);
            Assert.DoesNotContain("OPENED", screen);
        }
    }
}
