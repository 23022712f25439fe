/*
 * One notification with title, message and image text, plus an integer Id.
 */
namespace MiroVio.Models.Entities
{
    public class Notification
    {
        public string NOT_TITLE { get; set; }
        public string NOT_MESSAGE { get; set; }
        public string NOT_IMAGE { get; set; }
        public int Id { get; set; }
    }
}
