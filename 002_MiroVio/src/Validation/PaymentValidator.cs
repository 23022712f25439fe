/*
 * Binds FluentValidation to PaymentLogJson; the constructor adds no rules.
 */
using FluentValidation;
using MiroVio.Models.ApiModels;

namespace MiroVio.Validation
{
    public class PaymentValidator : AbstractValidator<PaymentLogJson>
    {
        public PaymentValidator()
        {
        }
    }
}
