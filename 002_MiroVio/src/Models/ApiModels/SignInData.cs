/*
 * Token request fields; Utilities.GetToken sends the cached user name and password with grant_type
 * "password".
 */
namespace MiroVio.Models.ApiModels
{
    public class SignInData
    {
        public string userName { get; set; }
        public string password { get; set; }
        public string grant_type { get; set; }
        public string code { get; set; }
    }
}
