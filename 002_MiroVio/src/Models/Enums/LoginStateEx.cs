/*
 * Two login failure codes starting at 1, so 0 is not a named member.
 */
namespace MiroVio.Models.Enums
{
    public enum LoginStateEx
    {
        NoUserError = 1,
        OtherError = 2,
    }
}
