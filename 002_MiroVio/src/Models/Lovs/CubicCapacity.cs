/*
 * A code and display name pair for one selectable list entry.
 */
namespace MiroVio.Models.Lovs
{
    public class CubicCapacity
    {
        public string Code { get; set; }
        public string Name { get; set; }
    }
}
