/*
 * Holds one entry as two plain strings, CODE and NAME.
 */
namespace MiroVio.Models.Lovs
{
    public class makelov
    {
        public string CODE { get; set; }
        public string NAME { get; set; }
    }
}
