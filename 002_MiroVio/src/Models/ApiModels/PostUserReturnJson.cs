/*
 * Response envelope like PostReturnJson, but with a separate succeeded flag beside state.
 */
namespace MiroVio.Models.ApiModels
{
    public class PostUserReturnJson<T>
    {
        public bool state { get; set; }
        public bool succeeded { get; set; }
        public string message { get; set; }
        public T data { get; set; }
    }
}
