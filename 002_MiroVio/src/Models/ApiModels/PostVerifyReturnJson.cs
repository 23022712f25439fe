/*
 * Holds only a boolean state flag and no payload.
 */
namespace MiroVio.Models.ApiModels
{
    public class PostVerifyReturnJson<T>
    {

        public bool state { get; set; }
    }
}
