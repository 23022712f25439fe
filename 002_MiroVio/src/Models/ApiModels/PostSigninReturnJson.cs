/*
 * Sign-in result: a state flag plus a user object of type T.
 */
namespace MiroVio.Models.ApiModels
{
    public class PostSigninReturnJson<T>
    {
        public bool state { get; set; }
        public T user { get; set; }
    }
}
