/*
 * Drives the app through a Phone object the way a user would, by tapping items by their visible
 * text and sending commands through Do, and checks the text of phone.Screen after each step.
 * BackendServer gives the mail outbox and the SMS codes, so a test can read what the server sent.
 * Register and ChangePasswordElsewhere call phone.Server over HTTP directly, which seeds an
 * account or changes it without going through the app. Fill finds a field by the caption shown
 * near it in the screen text. Each test creates its own Phone in a using, so it is disposed when
 * the test ends.
 */
using System.Net.Http.Json;
using System.Text.RegularExpressions;
using MiroVio.Backend;

namespace MiroVio.Tests
{
    // The account jobs from the landing screen: sign up, verify the phone, sign in, stay signed in, reset and change
    // the password, the profile, sign out.
    public class AccountTests
    {
        [Fact]
        public void SigningUpWithAnEmailConfirmsByAlertAndOpensTheDashboard()
        {
            using var phone = new Phone();
            FillSignUp(phone, "Ama", "0241234567", "ama@example.com");
            phone.Tap("[button] Sign Up");
            // With an email given, sign-up stops at this alert, and the dashboard appears only
            // after the alert is answered.
            Assert.Contains("[alert] Email confirmation", phone.Screen);

            phone.Do("answer OK");
            Assert.Contains("(DashboardPage)", phone.Screen);
            Assert.Contains("[toolbar] Sign Out", phone.Screen);
            // The confirmation mail must go to the address typed in the form, and its text must
            // contain "confirmemail".
            Assert.Contains(BackendServer.Outbox(), m => m.To == "ama@example.com" && m.Text.Contains("confirmemail"));

            // Saving the profile right after sign-up shows that the new session can already reach
            // the profile endpoint.
            phone.Do("menu");
            phone.Tap("Customer Profile");
            phone.Tap("[button] Update Profile");
            Assert.Contains("Customer Profile Update completed successfully", phone.Screen);
        }

        /// <summary>
        /// Runs once per platform, because the iOS build opens a different dashboard page.
        /// </summary>
        [Theory]
        [InlineData("Android", "(DashboardPage)")]
        [InlineData("iOS", "(iOSDashboardPage)")]
        public void SigningUpWithOnlyAPhoneVerifiesItByCodeAndANewCodeCanBeAsked(string platform, string dashboard)
        {
            using var phone = new Phone(platform);
            FillSignUp(phone, "Yaw", "0551112223", null);
            phone.Tap("[button] Sign Up");
            Assert.Contains("A code has been sent via SMS to 0551112223", phone.Screen);
            // The first code is read before anything else happens, so it can be compared with the
            // code that replaces it.
            string first = BackendServer.LastCode("0551112223");
            phone.Tap("[button] Verify");
            // Tapping Verify with the code field empty gives only a toast.
            Assert.Contains("[toast] Please enter the code.", phone.Screen);

            // The "Request New code" button is waited for instead of tapped at once. WaitFor does
            // not fail when its polls run out, so the Tap that follows runs either way.
            WaitFor(phone, "[button] Request New code");
            phone.Tap("Request New code");
            Assert.Contains("A new code has been sent.", phone.Screen);
            string second = BackendServer.LastCode("0551112223");
            // Asking for a new code must produce a different value.
            Assert.NotEqual(first, second);

            // The first code, now replaced, must be refused, which shows that a new request
            // invalidates the old code.
            phone.Type("Enter code here", first);
            phone.Tap("[button] Verify");
            Assert.Contains("Verification failed", phone.Screen);
            // The failure dialog is dismissed before the code field can be typed into again.
            phone.Tap("[tap] OK");
            phone.Type("Enter code here", second);
            phone.Tap("[button] Verify");
            Assert.Contains(dashboard, phone.Screen);
        }

        [Fact]
        public void SigningInNeedsBothFieldsAndTheRightPassword()
        {
            using var phone = new Phone();
            // The account is created over HTTP, so the phone is still on the landing page.
            Register(phone, "kofi@example.com", "0241234568");
            // The first tap opens the sign-in page from the landing page. The second taps that
            // page's button with both fields still empty.
            phone.Tap("[button] Sign In");
            phone.Tap("[button] Sign In");
            // Both validation messages appear together from one tap.
            Assert.Contains("[toast] 'Username' must not be empty.", phone.Screen);
            Assert.Contains("[toast] 'Password' must not be empty.", phone.Screen);

            Fill(phone, "EMAIL/PHONE NO.", "kofi@example.com");
            Fill(phone, "PASSWORD", "wrong999");
            phone.Tap("[button] Sign In");
            Assert.Contains("Login failed, please check your username and password", phone.Screen);
            phone.Tap("[tap] OK");

            // Only the password is filled again, because the username typed earlier is still in
            // its field.
            Fill(phone, "PASSWORD", "secret123");
            phone.Tap("[button] Sign In");
            Assert.Contains("(DashboardPage)", phone.Screen);
            Assert.Contains("My Policies", phone.Screen);
        }

        [Fact]
        public void TheUserStaysSignedInAcrossARestartUntilSigningOut()
        {
            using var phone = new Phone();
            // SignIn both registers the account and signs in, so the session exists before the
            // restart.
            SignIn(phone, "0241234568", "secret123");

            // Start restarts the app on the same phone, and the dashboard must come back without
            // signing in again.
            phone.Start();
            Assert.Contains("(DashboardPage)", phone.Screen);
            // The settings file named by MIROVIO_SETTINGS must not hold the password as plain
            // text, even though the session survives the restart.
            Assert.DoesNotContain("secret123", File.ReadAllText(Environment.GetEnvironmentVariable("MIROVIO_SETTINGS")));
            // A profile update after the restart checks that the kept session still works against
            // the server.
            phone.Do("menu");
            phone.Tap("Customer Profile");
            phone.Tap("[button] Update Profile");
            Assert.Contains("Customer Profile Update completed successfully", phone.Screen);
            phone.Tap("[tap] OK");

            phone.Tap("[toolbar] Sign Out");
            Assert.Contains("Are you sure you want to sign out?", phone.Screen);
            phone.Do("answer YES");
            Assert.Contains("[button] Sign In", phone.Screen);

            // Once signed out, a restart must land on the sign-in screen again.
            phone.Start();
            Assert.Contains("[button] Sign In", phone.Screen);
        }

        [Fact]
        public void AForgottenPasswordIsReplacedByOneSentToTheUser()
        {
            using var phone = new Phone();
            Register(phone, "kofi@example.com", "0241234568");
            phone.Tap("[button] Sign In");
            phone.Tap("Forgot Password?");
            // Submitting with nothing typed is stopped in the app with a toast.
            phone.Tap("[button] Submit");
            Assert.Contains("[toast] Please enter your email or phone number.", phone.Screen);

            // An address with no account must be refused with the server's message.
            Fill(phone, "for password reset instructions", "nobody@example.com");
            phone.Tap("[button] Submit");
            Assert.Contains("ensure you have entered a valid, registered email address", phone.Screen);
            phone.Tap("[tap] OK");

            Fill(phone, "for password reset instructions", "kofi@example.com");
            phone.Tap("[button] Submit");
            Assert.Contains("Please check your email/phone for password reset instructions.", phone.Screen);
            phone.Tap("[tap] OK");

            // Last takes the newest mail to that address, which is the reset mail sent just
            // before.
            string mail = BackendServer.Outbox().Last(m => m.To == "kofi@example.com").Text;
            // The new password is the text after "new password is", up to the next whitespace.
            // With no match, Groups[1].Value is an empty string.
            string password = Regex.Match(mail, @"new password is (\S+)").Groups[1].Value;
            // After OK, the sign-in fields are on screen again, so the mailed password can be
            // typed straight in.
            Fill(phone, "EMAIL/PHONE NO.", "kofi@example.com");
            Fill(phone, "PASSWORD", password);
            phone.Tap("[button] Sign In");
            Assert.Contains("(DashboardPage)", phone.Screen);
        }

        [Fact]
        public void AfterChangingThePasswordTheOldOneFailsAndTheNewOneSignsIn()
        {
            using var phone = new Phone();
            SignIn(phone, "kofi@example.com", "secret123");
            phone.Tap("[toolbar] Change your password");
            Fill(phone, "Old Password", "secret123");
            Fill(phone, "New Password", "newpass42");
            Fill(phone, "Confirm Password", "newpass42");
            phone.Tap("[button] Submit");
            // After a successful change the app asks to sign in again.
            Assert.Contains("Please login with your new password.", phone.Screen);
            phone.Tap("[tap] OK");

            // This tap on the landing page opens the sign-in page.
            phone.Tap("[button] Sign In");
            Fill(phone, "EMAIL/PHONE NO.", "kofi@example.com");
            Fill(phone, "PASSWORD", "secret123");
            phone.Tap("[button] Sign In");
            Assert.Contains("Login failed", phone.Screen);
            phone.Tap("[tap] OK");

            Fill(phone, "PASSWORD", "newpass42");
            phone.Tap("[button] Sign In");
            Assert.Contains("(DashboardPage)", phone.Screen);
        }

        [Fact]
        public void TheNewPasswordMustBeLongEnoughConfirmedAndTheOldOneRight()
        {
            using var phone = new Phone();
            SignIn(phone, "kofi@example.com", "secret123");
            phone.Tap("[toolbar] Change your password");
            // Submitting the empty form gives one combined toast.
            phone.Tap("[button] Submit");
            Assert.Contains("[toast] Please fill all the fields appropriately", phone.Screen);

            // The length and match rules fire while typing, before Submit is tapped, so the toast
            // is checked right after Fill.
            Fill(phone, "New Password", "abc1");
            Assert.Contains("[toast] Your password should have 6 or more characters", phone.Screen);
            Fill(phone, "New Password", "newpass42");
            Fill(phone, "Confirm Password", "newpass43");
            Assert.Contains("[toast] The passwords do not match", phone.Screen);

            // Every field now passes the app's checks, so the failure comes from the server
            // refusing the wrong old password.
            Fill(phone, "Old Password", "wrong999");
            Fill(phone, "New Password", "newpass42");
            Fill(phone, "Confirm Password", "newpass42");
            phone.Tap("[button] Submit");
            Assert.Contains("There seems to be a problem", phone.Screen);
        }

        [Fact]
        public void TheUpdatedProfileIsStoredAndShownAfterSigningInAgain()
        {
            using var phone = new Phone();
            SignIn(phone, "kofi@example.com", "secret123");
            phone.Do("menu");
            phone.Tap("Customer Profile");
            // The profile opens filled with the registered data, where the registered gender "M"
            // shows in the picker as Male.
            Assert.Contains("[entry] Kofi", phone.Screen);
            Assert.Contains("[picker] Male: Male", phone.Screen);
            Fill(phone, "LAST NAME", "Owusu-Ansah");
            Fill(phone, "OCCUPATION", "Teacher");
            phone.Tap("[button] Update Profile");
            Assert.Contains("Customer Profile Update completed successfully", phone.Screen);
            phone.Tap("[tap] OK");
            // A second update, changing only the address, checks that saving can be repeated on
            // the same page.
            Fill(phone, "ADDRESS", "12 Ring Road, Accra");
            phone.Tap("[button] Update Profile");
            phone.Tap("[tap] OK");
            phone.Do("menu");
            phone.Tap("Customer Profile");
            // Reopening the page must not reset the gender picker.
            Assert.Contains("[picker] Male: Male", phone.Screen);

            // Signing out and back in forces the values to come from the server, not from the page
            // still on screen.
            phone.Tap("[toolbar] Sign Out");
            phone.Do("answer YES");
            // SignInHere is used without registering again, because the account already exists.
            SignInHere(phone, "kofi@example.com", "secret123");
            phone.Do("menu");
            phone.Tap("Customer Profile");
            Assert.Contains("[entry] Owusu-Ansah", phone.Screen);
            Assert.Contains("[entry] Teacher", phone.Screen);
            Assert.Contains("[editor] 12 Ring Road, Accra", phone.Screen);
            Assert.Contains("[picker] Male: Male", phone.Screen);

            // The password is changed on the server by another client, so the app's next profile
            // update must fail. It must also leave no loading indicator on screen.
            ChangePasswordElsewhere(phone, "kofi@example.com", "secret123", "newpass42");
            phone.Tap("[button] Update Profile");
            Assert.Contains("There seems to be a problem", phone.Screen);
            Assert.DoesNotContain("[loading]", phone.Screen);
        }

        [Fact]
        public void TheSignUpRulesAndTheServersRefusalAreShown()
        {
            using var phone = new Phone();
            // The phone number is taken first, so the server refuses the later sign-up with that
            // number.
            Register(phone, "kofi@example.com", "0241234568");
            // "K0fi" holds a zero, which breaks the first-name format rule.
            FillSignUp(phone, "K0fi", "0241234568", null);
            // A birth date exactly 17 years ago is under the 18-year limit.
            Fill(phone, "DATE OF BIRTH", DateTime.Today.AddYears(-17).ToString("yyyy-MM-dd"));
            // The mismatch toast appears while typing, before Sign Up is tapped.
            Fill(phone, "CONFIRM PASSWORD", "other123");
            Assert.Contains("[toast] Your passwords do not match", phone.Screen);
            // On Sign Up, the format error and the age error are shown together.
            phone.Tap("[button] Sign Up");
            Assert.Contains("[toast] 'First Name' is not in the correct format.", phone.Screen);
            Assert.Contains("[toast] You must be 18 years old or older", phone.Screen);

            Fill(phone, "FIRST NAME", "Kofi");
            Fill(phone, "DATE OF BIRTH", "1985-01-02");
            Fill(phone, "GENDER", "Male");
            Fill(phone, "CONFIRM PASSWORD", "secret123");
            phone.Tap("[button] Sign Up");
            // This message comes from the server only once every rule in the app has passed.
            Assert.Contains("An account with the phone number 0241234568 already exists.", phone.Screen);

            phone.Tap("[tap] OK");
            // A fresh number and email let the sign-up succeed, which ends at the email
            // confirmation alert.
            Fill(phone, "PHONE NUMBER", "0241234569");
            Fill(phone, "EMAIL", "kofi2@example.com");
            phone.Tap("[button] Sign Up");
            phone.Do("answer OK");
            phone.Do("menu");
            phone.Tap("Customer Profile");
            // The gender picked in the form must be stored with the new account.
            Assert.Contains("[picker] Male: Male", phone.Screen);
        }

        // Types, picks or sets the first field below the line holding the caption.
        private static void Fill(Phone phone, string caption, string value)
        {
            string[] lines = phone.Screen.Split('\n');
            // FindIndex takes the first line holding the caption, whatever kind of line it is. If
            // none matches it returns -1, and Skip(-1) skips nothing, so the search starts at the
            // top.
            int at = Array.FindIndex(lines, line => line.Contains(caption));
            // The caption's own line is included in the search. A field line looks like "  7.
            // [picker] ...", and First throws if no field follows.
            Match field = lines.Skip(at).Select(line => Regex.Match(line, @"^\s*(\d+)\. \[(entry|editor|date|picker)\]"))
                .First(match => match.Success);
            // For example, "  7. [picker] Gender" with value Male becomes "pick 7 Male". Entry and
            // editor fields both get "type".
            string verb = field.Groups[2].Value == "date" ? "date" : field.Groups[2].Value == "picker" ? "pick" : "type";
            phone.Do($"{verb} {field.Groups[1].Value} {value}");
        }

        private static void FillSignUp(Phone phone, string firstName, string number, string email)
        {
            // This tap opens the sign-up form from the landing page.
            phone.Tap("[button] Sign Up");
            Fill(phone, "FIRST NAME", firstName);
            Fill(phone, "LAST NAME", "Mensah");
            Fill(phone, "DATE OF BIRTH", "1990-05-04");
            Fill(phone, "GENDER", "Female");
            Fill(phone, "PHONE NUMBER", number);
            // With a null email the field stays empty, which is the phone-only sign-up path.
            if (email != null)
            {
                Fill(phone, "EMAIL", email);
            }
            Fill(phone, "PASSWORD", "secret123");
            Fill(phone, "CONFIRM PASSWORD", "secret123");
        }

        private static void Register(Phone phone, string email, string number)
        {
            using var http = new HttpClient();
            // The HTTP-created account always has the password "secret123", the first name Kofi
            // and the gender "M", whatever email and number are passed.
            var user = new { firstName = "Kofi", lastName = "Owusu", phoneNumber = number, email, password = "secret123", birthDate = "1985-01-02", gender = "M" };
            // EnsureSuccessStatusCode throws on a non-success status, and .Result blocks until the
            // call finishes.
            http.PostAsync(phone.Server + "authserver/api/account/register", JsonContent.Create(user)).Result.EnsureSuccessStatusCode();
        }

        // The password is changed from another device, with a token of the server's own.
        private static void ChangePasswordElsewhere(Phone phone, string userName, string oldPassword, string newPassword)
        {
            using var http = new HttpClient();
            // The token is obtained with a password grant, using the current password.
            var form = new FormUrlEncodedContent(new Dictionary<string, string> { ["username"] = userName, ["password"] = oldPassword, ["grant_type"] = "password" });
            string token = http.PostAsync(phone.Server + "authserver/token", form).Result.Content.ReadFromJsonAsync<System.Text.Json.JsonElement>().Result
                .GetProperty("access_token").GetString();
            // The bearer token authorizes the change request that follows.
            http.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", token);
            var change = new { oldPassword, newPassword, confirmPassword = newPassword };
            http.PostAsync(phone.Server + "authserver/api/account/changePassword", JsonContent.Create(change)).Result.EnsureSuccessStatusCode();
        }

        private static void SignIn(Phone phone, string userName, string password)
        {
            Register(phone, "kofi@example.com", "0241234568");
            SignInHere(phone, userName, password);
            Assert.Contains("(DashboardPage)", phone.Screen);
        }

        private static void SignInHere(Phone phone, string userName, string password)
        {
            // The Sign In button is tapped only when the sign-in page is not already showing, for
            // example after signing out.
            if (!phone.Screen.Contains("(SigninPage)"))
            {
                phone.Tap("[button] Sign In");
            }
            Fill(phone, "EMAIL/PHONE NO.", userName);
            Fill(phone, "PASSWORD", password);
            phone.Tap("[button] Sign In");
        }

        private static void WaitFor(Phone phone, string text)
        {
            // Do("screen") gives a fresh screen text on each poll. The loop tries up to 60 times,
            // one second apart, and then returns without failing.
            for (int i = 0; i < 60 && !phone.Do("screen").Contains(text); i++)
            {
                Thread.Sleep(1000);
            }
        }
    }
}
