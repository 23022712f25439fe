/*
 * Generic response shape: a state flag, message text and a payload of type T.
 */
namespace MiroVio.Models.ApiModels
{
    public class ReturnJson<T>
    {
        public bool state { get; set; }
        public string message { get; set; }
        public T data { get; set; }
    }
}
