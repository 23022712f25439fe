/*
 * Response shape with a success flag and typed data, without a message.
 */
namespace MiroVio.Models.ApiModels
{
    public class VersionReturn<T>
    {
        public bool state { get; set; }
        public T data { get; set; }
    }
}
