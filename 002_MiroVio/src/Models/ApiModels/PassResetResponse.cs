/*
 * A state flag with a message. Several of the responses here share this shape.
 */
namespace MiroVio.Models.ApiModels
{
    public class PassResetResponse
    {
        public bool state { get; set; }
        public string message { get; set; }
    }
}
