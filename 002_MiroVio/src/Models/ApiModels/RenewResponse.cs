/*
 * Response envelope with only a success flag and typed data, and no message.
 */
namespace MiroVio.Models.ApiModels
{
    public class RenewResponse<T>
    {
        public bool state { get; set; }
        public T data { get; set; }
    }
}
