/*
 * Result that holds only a boolean state, with no message.
 */
namespace MiroVio.Models.ApiModels
{
    public class ChangePassReturn
    {
        public bool state { get; set; }
    }
}
