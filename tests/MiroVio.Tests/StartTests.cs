/*
 * Checks how the app starts. On Android it opens on the landing page; the test checks that page's
 * drawer items, the FAQs and the way back. On iOS the splash ends on a page offering the products.
 */
namespace MiroVio.Tests
{
    public class StartTests
    {
        [Fact]
        public void TheAppOpensOnTheLandingPageWhoseDrawerOpensTheFaqs()
        {
            using var phone = new Phone();
            Assert.Contains("Sign In", phone.Screen);
            Assert.Contains("Sign Up", phone.Screen);

            phone.Do("menu");
            foreach (string item in new[] { "Our Products", "Other Products", "Claims", "Feedback", "FAQs" })
            {
                Assert.Contains(item, phone.Screen);
            }

            phone.Tap("FAQs");
            Assert.Contains("COMPREHENSIVE COVER", phone.Screen);

            // Back leaves the FAQs and shows the landing page, with its Sign In again.
            phone.Do("back");
            Assert.Contains("Sign In", phone.Screen);

            phone.Tap("[button] Sign In");
            // The whole title bar line of the sign-in page is matched. up then leads back to
            // LandingPage.
            Assert.Contains("=== [menu] < SOLRALIX GH Mobile === (SigninPage)", phone.Screen);
            phone.Do("up");
            Assert.Contains("(LandingPage)", phone.Screen);
        }

        [Fact]
        public void OnIosTheSplashLeadsToTheLandingPage()
        {
            using var phone = new Phone("iOS");
            Assert.Contains("Our Products", phone.Screen);
            Assert.Contains("More", phone.Screen);
        }
    }
}
