// Stands in for the insurer's authserver: the OAuth password grant at /token and the ASP.NET Identity style
// api/account/* (register, user info, one-time codes by SMS, profile, password reset and change). Passwords are
// hashed; tokens are random and checked on every call that sends "Authorization: Bearer". SMS and e-mails go to the
// log (the gateway and mail server stand-ins).

using System.Security.Cryptography;

namespace MiroVio.Backend;

/// <summary>
/// Maps minimal-API handlers onto the auth route group, and every handler touches the Store only
/// inside lock (store.Gate), so users, tokens and codes change one request at a time. Handlers that
/// need a bearer token get the caller from store.Bearer and answer 401 through Denied when it gives
/// null. Validation runs in local Problem functions that return the first failing message or null,
/// and those failures come back as HTTP 200 with state false. NewCode voids a user's older codes,
/// so Verify accepts only the newest unused, unexpired one; SendConfirmationLink stores the e-mail
/// code that Pages.ConfirmEmail later checks and clears.
/// </summary>
public static class AuthEndpoints
{
    static readonly TimeSpan TokenLifetime = TimeSpan.FromHours(24);
    static readonly TimeSpan CodeLifetime = TimeSpan.FromMinutes(10);

    public static void Map(RouteGroupBuilder auth)
    {
        auth.MapPost("/token", Token);
        auth.MapPost("/api/account/register", Register);
        auth.MapPost("/api/account/userInfo", UserInfo);
        auth.MapPost("/api/account/otp", SendCode);
        auth.MapPost("/api/account/verify", Verify);
        auth.MapPost("/api/account/update", Update);
        auth.MapGet("/api/account/resetpassword", ResetPassword);
        auth.MapPost("/api/account/changePassword", ChangePassword);
        auth.MapGet("/api/account", Users);
        auth.MapGet("/api/account/userinfoback", UserInfoBack);
        auth.MapGet("/api/account/resendConfirmation/{uuid}", ResendConfirmation);
    }

    static IResult Denied()
    {
        return Results.Json(new { Message = "Authorization has been denied for this request." }, statusCode: 401);
    }

    public static string BaseAddress(HttpRequest request)
    {
        return $"{request.Scheme}://{request.Host}{request.PathBase}/";
    }

    // POST token  (form: username, password, grant_type=password)  ->  {access_token}; 400 on a bad grant
    static async Task<IResult> Token(HttpRequest request, Store store)
    {
        if (!request.HasFormContentType)
        {
            return Results.Json(new { error = "invalid_request", error_description = "The request must be form-url-encoded." }, statusCode: 400);
        }
        var form = await request.ReadFormAsync();
        if (form["grant_type"] != "password")
        {
            return Results.Json(new { error = "unsupported_grant_type" }, statusCode: 400);
        }
        lock (store.Gate)
        {
            var user = store.FindUser(form["username"]);
            if (user == null || !Passwords.Verify(form["password"], user.PasswordHash))
            {
                return Results.Json(new { error = "invalid_grant", error_description = "The user name or password is incorrect." }, statusCode: 400);
            }
            var token = store.Issue(user, TokenLifetime);
            // The OAuth 2.0 standard requires token_type next to access_token in a successful
            // token response and recommends expires_in; this stub sends access_token alone, even
            // though it passes TokenLifetime to store.Issue.
            return Results.Json(new { access_token = token.Value });
        }
    }

    // POST api/account/register  USER_INFO  ->  PostUserReturnJson {state, succeeded, message, data}
    static async Task<IResult> Register(HttpRequest request, Store store)
    {
        var body = await Body.ReadAsync(request);
        var firstName = body.Str("firstName");
        var lastName = body.Str("lastName");
        var phone = Text.Phone(body.Str("phoneNumber"));
        var email = body.Str("email");
        var password = body.Str("password");
        var birthDate = body.Date("birthDate");
        string Problem()
        {
            if (firstName == null || lastName == null)
            {
                return "Please enter your first and last names.";
            }
            if (phone == null || phone.Length != 10)
            {
                return "Please enter a valid 10-digit phone number.";
            }
            if (body.Str("confirmphoneNumber") != null && Text.Phone(body.Str("confirmphoneNumber")) != phone)
            {
                return "The phone numbers do not match.";
            }
            if (email != null && !email.Contains('@'))
            {
                return "Please enter a valid e-mail address.";
            }
            if (body.Str("confirmPassword") != null && body.Str("confirmPassword") != password)
            {
                return "The passwords do not match.";
            }
            if (!birthDate.HasValue || Rating.Age(birthDate.Value, DateTime.Today) < 18)
            {
                return "You must be 18 years old or older to register.";
            }
            return PasswordProblem(password);
        }
        var problem = Problem();
        if (problem != null)
        {
            return Results.Json(new { state = false, succeeded = false, message = problem, data = (object)null });
        }
        var userName = body.Str("userName") ?? email ?? phone;
        lock (store.Gate)
        {
            if (store.Users.Any(u => u.Phone == phone))
            {
                problem = $"An account with the phone number {phone} already exists.";
            }
            else if (email != null && store.Users.Any(u => Text.Same(u.Email, email)))
            {
                problem = $"An account with the e-mail address {email} already exists.";
            }
            else if (store.FindUser(userName) != null)
            {
                problem = $"The user name {userName} is taken.";
            }
            if (problem != null)
            {
                return Results.Json(new { state = false, succeeded = false, message = problem, data = (object)null });
            }
            var user = new User
            {
                Uuid = store.Next("user"),
                Id = Guid.NewGuid().ToString(),
                UserName = userName,
                Email = email,
                Phone = phone,
                FirstName = firstName,
                LastName = lastName,
                Gender = Gender(body.Str("gender")),
                BirthDate = birthDate.Value.Date,
                Occupation = body.Str("occupation"),
                Address = body.Str("address"),
                Channel = "CUST",
                Branch = body.Str("branch") ?? "EPORT",
                Platform = body.Str("platform"),
                TwoFactor = body.Bool("twoFactor") ?? body.Bool("twoFactorYN") ?? false,
                PasswordHash = Passwords.Hash(password),
            };
            store.Users.Add(user);
            if (email != null)
            {
                SendConfirmationLink(store, user, BaseAddress(request));
            }
            store.Log?.LogInformation("[account] registered {UserName} (uuid {Uuid})", user.UserName, user.Uuid);
            return Results.Json(new { state = true, succeeded = true, message = "Your account has been created.", data = user.Wire() });
        }
    }

    // POST api/account/userInfo  SignInData, Bearer  ->  ReturnUserData (flat)
    static IResult UserInfo(HttpRequest request, Store store)
    {
        lock (store.Gate)
        {
            var user = store.Bearer(request);
            return user == null ? Denied() : Results.Json(user.Wire());
        }
    }

    // POST api/account/otp  SignInData, Bearer  ->  a JSON string; the code goes out by SMS
    static async Task<IResult> SendCode(HttpRequest request, Store store)
    {
        var body = await Body.ReadAsync(request);
        lock (store.Gate)
        {
            var user = store.Bearer(request);
            if (user == null)
            {
                return Denied();
            }
            if (body.Str("userName") != null && store.FindUser(body.Str("userName")) != user)
            {
                return Results.Json("");
            }
            var code = NewCode(store, user);
            store.Sms(user.Phone, $"Your MiroVio verification code is {code}. It expires in {CodeLifetime.TotalMinutes:0} minutes.");
            return Results.Json($"A verification code has been sent to {Masked(user.Phone)}.");
        }
    }

    // POST api/account/verify  SignInData {code}, Bearer  ->  {state, message}
    static async Task<IResult> Verify(HttpRequest request, Store store)
    {
        var body = await Body.ReadAsync(request);
        lock (store.Gate)
        {
            var user = store.Bearer(request);
            if (user == null)
            {
                return Denied();
            }
            var typed = body.Str("code");
            var code = store.Codes.LastOrDefault(c => c.Uuid == user.Uuid && !c.Used);
            if (typed == null || code == null || code.Expires < DateTime.UtcNow || !CryptographicOperations.FixedTimeEquals(
                    System.Text.Encoding.ASCII.GetBytes(typed), System.Text.Encoding.ASCII.GetBytes(code.Code)))
            {
                return Results.Json(new { state = false, message = "The code is wrong or has expired. Ask for a new one." });
            }
            code.Used = true;
            user.PhoneConfirmed = true;
            return Results.Json(new { state = true, message = "Your phone number is verified." });
        }
    }

    // POST api/account/update  USER_INFO, Bearer  ->  PostUserReturnJson {state, succeeded, message, data}
    static async Task<IResult> Update(HttpRequest request, Store store)
    {
        var body = await Body.ReadAsync(request);
        lock (store.Gate)
        {
            var user = store.Bearer(request);
            if (user == null)
            {
                return Denied();
            }
            object Fail(string message)
            {
                return new { state = false, succeeded = false, message, data = (object)null };
            }
            var uuid = body.Int("uuid");
            var id = body.Str("id");
            if ((uuid.HasValue && uuid.Value != 0 && uuid.Value != user.Uuid) || (id != null && id != user.Id))
            {
                return Results.Json(Fail("You can only change your own profile."));
            }
            var email = body.Str("email");
            var phone = Text.Phone(body.Str("phoneNumber"));
            if (email != null && !Text.Same(email, user.Email))
            {
                if (!email.Contains('@'))
                {
                    return Results.Json(Fail("Please enter a valid e-mail address."));
                }
                if (store.Users.Any(u => u != user && Text.Same(u.Email, email)))
                {
                    return Results.Json(Fail($"An account with the e-mail address {email} already exists."));
                }
            }
            if (phone != null && phone != user.Phone)
            {
                if (phone.Length != 10)
                {
                    return Results.Json(Fail("Please enter a valid 10-digit phone number."));
                }
                if (store.Users.Any(u => u != user && u.Phone == phone))
                {
                    return Results.Json(Fail($"An account with the phone number {phone} already exists."));
                }
            }
            var birthDate = body.Date("birthDate");
            if (birthDate.HasValue && Rating.Age(birthDate.Value, DateTime.Today) < 18)
            {
                return Results.Json(Fail("You must be 18 years old or older."));
            }
            user.FirstName = body.Str("firstName") ?? user.FirstName;
            user.LastName = body.Str("lastName") ?? user.LastName;
            user.Gender = Gender(body.Str("gender")) ?? user.Gender;
            user.Occupation = body.Str("occupation") ?? user.Occupation;
            user.Address = body.Str("address") ?? user.Address;
            user.BirthDate = birthDate?.Date ?? user.BirthDate;
            user.Platform = body.Str("platform") ?? user.Platform;
            if (phone != null && phone != user.Phone)
            {
                user.Phone = phone;
                user.PhoneConfirmed = false;
            }
            if (email != null && !Text.Same(email, user.Email))
            {
                user.Email = email;
                user.EmailConfirmed = false;
                SendConfirmationLink(store, user, BaseAddress(request));
            }
            return Results.Json(new { state = true, succeeded = true, message = "Your profile has been updated.", data = user.Wire() });
        }
    }

    // GET api/account/resetpassword?email=<e-mail or phone>  ->  {state, message}; the new password goes out by e-mail or SMS
    static IResult ResetPassword(HttpRequest request, Store store)
    {
        var name = request.Query["email"].ToString().Trim();
        lock (store.Gate)
        {
            var user = store.FindUser(name);
            if (user == null)
            {
                return Results.Json(new { state = false, message = "No account uses that e-mail address or phone number." });
            }
            var password = Passwords.Generate();
            user.PasswordHash = Passwords.Hash(password);
            store.Tell(user, "Your new MiroVio password",
                $"Dear {user.FirstName}, your MiroVio password has been reset. Your new password is {password} . Sign in with it and change it under Profile.");
            var where = string.IsNullOrEmpty(user.Email) ? "phone" : "e-mail address";
            return Results.Json(new { state = true, message = $"A new password has been sent to your {where}." });
        }
    }

    // POST api/account/changePassword  ChangePassJson, Bearer  ->  {state, message}
    static async Task<IResult> ChangePassword(HttpRequest request, Store store)
    {
        var body = await Body.ReadAsync(request);
        lock (store.Gate)
        {
            var user = store.Bearer(request);
            if (user == null)
            {
                return Denied();
            }
            var newPassword = body.Str("newPassword");
            string Problem()
            {
                if (body.Str("userName") != null && store.FindUser(body.Str("userName")) != user)
                {
                    return "You can only change your own password.";
                }
                if (!Passwords.Verify(body.Str("oldPassword"), user.PasswordHash))
                {
                    return "The current password is wrong.";
                }
                if (body.Str("confirmPassword") != newPassword)
                {
                    return "The new passwords do not match.";
                }
                return PasswordProblem(newPassword);
            }
            var problem = Problem();
            if (problem != null)
            {
                return Results.Json(new { state = false, message = problem });
            }
            user.PasswordHash = Passwords.Hash(newPassword);
            store.Tell(user, "Your MiroVio password was changed", $"Dear {user.FirstName}, your MiroVio password was changed on {DateTime.Now:dd/MM/yyyy HH:mm}.");
            return Results.Json(new { state = true, message = "Your password has been changed." });
        }
    }

    // GET api/account  Bearer  ->  [USER_INFO]: the agents and brokers (every user for an administrator)
    static IResult Users(HttpRequest request, Store store)
    {
        lock (store.Gate)
        {
            var user = store.Bearer(request);
            if (user == null)
            {
                return Denied();
            }
            var users = user.Channel == "ADM" ? store.Users : store.Users.Where(u => u.Channel == "AGT" || u.Channel == "BRKR");
            return Results.Json(users.Select(u => u.Wire()).ToList());
        }
    }

    // GET api/account/userinfoback?id=$<uuid>  Bearer  ->  USER_INFO (emailConfirmed: the account is confirmed)
    static IResult UserInfoBack(HttpRequest request, Store store)
    {
        var text = request.Query["id"].ToString().TrimStart('$');
        lock (store.Gate)
        {
            var caller = store.Bearer(request);
            if (caller == null)
            {
                return Denied();
            }
            var user = int.TryParse(text, out var uuid) ? store.FindUser(uuid) : null;
            if (user == null)
            {
                return Results.Json(new { Message = "No such user." }, statusCode: 404);
            }
            if (user != caller && caller.Channel != "ADM")
            {
                return Results.Json(new { Message = "Authorization has been denied for this request." }, statusCode: 403);
            }
            return Results.Json(user.Wire());
        }
    }

    // GET api/account/resendConfirmation/{uuid}  Bearer  ->  Response<int> {state, message, data: []}
    static IResult ResendConfirmation(HttpRequest request, Store store, string uuid)
    {
        lock (store.Gate)
        {
            var caller = store.Bearer(request);
            if (caller == null)
            {
                return Denied();
            }
            var user = int.TryParse(uuid, out var id) ? store.FindUser(id) : null;
            if (user == null || (user != caller && caller.Channel != "ADM"))
            {
                return Results.Json(new { state = false, message = "No such account.", data = Array.Empty<int>() });
            }
            if (user.AccountConfirmed)
            {
                return Results.Json(new { state = true, message = "Your account is already confirmed.", data = Array.Empty<int>() });
            }
            if (string.IsNullOrEmpty(user.Email))
            {
                var code = NewCode(store, user);
                store.Sms(user.Phone, $"Your MiroVio verification code is {code}. It expires in {CodeLifetime.TotalMinutes:0} minutes.");
                return Results.Json(new { state = true, message = $"A verification code has been sent to {Masked(user.Phone)}.", data = Array.Empty<int>() });
            }
            SendConfirmationLink(store, user, BaseAddress(request));
            return Results.Json(new { state = true, message = $"A confirmation link has been sent to {user.Email}.", data = Array.Empty<int>() });
        }
    }

    // ---- helpers ----------------------------------------------------------------------------------------------

    static string PasswordProblem(string password)
    {
        if (password == null || password.Length < 6 || !password.Any(char.IsLetter) || !password.Any(char.IsDigit))
        {
            return "The password must have at least 6 characters, with letters and digits.";
        }
        return null;
    }

    static string Gender(string text)
    {
        return text?.Trim().ToUpperInvariant() switch
        {
            "M" or "MALE" => "M",
            "F" or "FEMALE" => "F",
            _ => null,
        };
    }

    static string NewCode(Store store, User user)
    {
        foreach (var old in store.Codes.Where(c => c.Uuid == user.Uuid))
        {
            old.Used = true;
        }
        var code = RandomNumberGenerator.GetInt32(0, 1_000_000).ToString("D6");
        store.Codes.Add(new OneTimeCode { Uuid = user.Uuid, Code = code, Expires = DateTime.UtcNow.Add(CodeLifetime) });
        return code;
    }

    static void SendConfirmationLink(Store store, User user, string baseAddress)
    {
        user.EmailCode = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
        var link = $"{baseAddress}authserver/api/account/confirmemail?userId={Uri.EscapeDataString(user.Id)}&code={user.EmailCode}";
        store.Email(user.Email, "Confirm your MiroVio account",
            $"Dear {user.FirstName}, please confirm your e-mail address by opening this link: {link}");
    }

    static string Masked(string phone)
    {
        return phone == null || phone.Length < 4 ? phone : new string('*', phone.Length - 3) + phone[^3..];
    }
}
