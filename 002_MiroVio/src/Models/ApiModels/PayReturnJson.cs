/*
 * Generic envelope with a success flag, an error message and code, and a typed result.
 */
namespace MiroVio.Models.ApiModels
{
    public class PayReturnJson<T>
    {
        public bool success { get; set; }
        public string errorMessage { get; set; }
        public string errorCode { get; set; }
        public T result { get; set; }
    }
}
