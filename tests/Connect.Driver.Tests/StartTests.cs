/*
 * Starts the app with no service and checks the login page's fields, then checks that Login with a
 * username but no company code asks for the company code.
 */
using Xunit;

namespace Connect.Driver.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartsOnTheLoginPageAndAsksForTheCompanyCode()
        {
            var phone = TestPhone.Start();

            var screen = phone.Do("enter Username driver1");

            Assert.StartsWith("== LoginPage ==", screen);
            Assert.Contains("Entry CompanyCode \"\"", screen);
            Assert.Contains("Entry Username \"driver1\"", screen);
            Assert.Contains("Label lblVersion \"Version: 2.0.0\"", screen);
            Assert.Contains("ALERT  | Please enter company code | OK", phone.Do("tap Login"));
        }
    }
}
