/*
 * Response shape with a state flag, message text and data of type T.
 */
namespace MiroVio.Models.ApiModels
{
    public class FeedbackPostReturnJson<T>
    {
        public bool state { get; set; }
        public string message { get; set; }
        public T data { get; set; }
    }
}
