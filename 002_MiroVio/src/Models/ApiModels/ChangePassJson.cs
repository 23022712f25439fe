/*
 * Password change request: user name, old password, and the new password entered twice.
 */
namespace MiroVio.Models.ApiModels
{
    public class ChangePassJson
    {
        public string userName { get; set; }
        public string oldPassword { get; set; }
        public string newPassword { get; set; }
        public string confirmPassword { get; set; }
    }
}
