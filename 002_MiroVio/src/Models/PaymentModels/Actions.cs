/*
 * A payment model type that declares no members.
 */
namespace MiroVio.Models.PaymentModels
{
    public class Actions
    {
    }
}
