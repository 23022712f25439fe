/*
 * Four popup kinds. Other has value 0, so it is the default for an unset PopupType.
 */
namespace MiroVio.Enums
{
    public enum PopupType
    {
        Other,
        Success,
        Error,
        NoInternet
    }
}
