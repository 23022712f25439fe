/*
 * Response envelope with a success flag, a message and typed data; BuyHomeViewModel reads all
 * three.
 */
namespace MiroVio.Models.ApiModels
{
    public class PostReturnJson<T>
    {
        public bool state { get; set; }
        public string message { get; set; }
        public T data { get; set; }
    }
}
