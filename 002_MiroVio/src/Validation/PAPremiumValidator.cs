/*
 * Validates PAPremium input with required-field rules for name, phone, currency, sum insured and
 * work nature.
 */
using FluentValidation;
using MiroVio.Models.ProductModels;

namespace MiroVio.Validation
{
    public class PAPremiumValidator : AbstractValidator<PAPremium>
    {
        public PAPremiumValidator()
        {
            // The name has only a length limit of 1 to 100 here, with no character pattern.
            RuleFor(paPremium => paPremium.FULL_NAME)
               .Cascade(CascadeMode.StopOnFirstFailure)
               .NotEmpty().WithName("Name")
               .Length(1, 100).WithName("Name");
            // The cascade stops after NotEmpty fails, so an empty phone gets a single message; a
            // filled one must be exactly ten characters.
            RuleFor(paPremium => paPremium.PHONE)
                .Cascade(CascadeMode.StopOnFirstFailure)
                .NotEmpty().WithName("Phone Number")
                .Length(10).WithName("Phone Number");
            RuleFor(paPremium => paPremium.CURRENCY)
                .NotEmpty().WithMessage("Please select a currency type.");
            RuleFor(paPremium => paPremium.SUM_INSURED)
                .NotEmpty().WithName("Sum Assured");
            RuleFor(paPremium => paPremium.WORK_NATURE)
                .NotEmpty().WithName("Nature of Work");
        }
    }
}
