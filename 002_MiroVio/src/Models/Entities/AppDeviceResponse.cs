/*
 * Result shape that pairs a success flag with a text message.
 */
namespace MiroVio.Models.Entities
{
    public class AppDeviceResponse
    {
        public bool state { get; set; }
        public string message { get; set; }
    }
}
