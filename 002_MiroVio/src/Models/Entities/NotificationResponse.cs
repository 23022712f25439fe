/*
 * Wraps one Notification in data, beside a success flag and a message.
 */
namespace MiroVio.Models.Entities
{
    public class NotificationResponse
    {
        public bool state { get; set; }
        public string message { get; set; }
        public Notification data { get; set; }
    }
}
