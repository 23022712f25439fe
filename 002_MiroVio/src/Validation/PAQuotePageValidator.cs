/*
 * Applies quote-page checks to a PAPremium: contact fields with format limits, plus job type,
 * currency and sum insured as required values. It targets the same type as PAPremiumValidator but
 * adds email rules and a letters-only name pattern.
 */
using FluentValidation;
using MiroVio.Models.ProductModels;

namespace MiroVio.Validation
{
    class PAQuotePageValidator : AbstractValidator<PAPremium>
    {
        public PAQuotePageValidator()
        {
            RuleFor(paPremium => paPremium.FULL_NAME)
               .Cascade(CascadeMode.StopOnFirstFailure)
               .NotEmpty().WithName("Name")
               .Length(1, 100).WithName("Name")
               .Matches("^[A-Za-z- ]{1,100}$").WithName("Name");
            RuleFor(paPremium => paPremium.PHONE)
                .Cascade(CascadeMode.StopOnFirstFailure)
                .NotEmpty().WithName("Phone Number")
                .Length(10).WithName("Phone Number");
            // The email must be 3 to 50 characters before EmailAddress checks its form. Because
            // the cascade stops early, a 60-character address reports only the length error.
            RuleFor(paPremium => paPremium.EMAIL)
               .Cascade(CascadeMode.StopOnFirstFailure)
               .NotEmpty().WithName("Email Address")
               .Length(3, 50).WithName("Email Address")
               .EmailAddress().WithName("Email Address");
            RuleFor(paPremium => paPremium.WORK_NATURE)
                .NotEmpty().WithName("Job Type");
            RuleFor(paPremium => paPremium.CURRENCY)
                .NotEmpty().WithMessage("Please select a currency type.");
            RuleFor(paPremium => paPremium.SUM_INSURED)
                .NotEmpty().WithName("Sum Assured");
        }
    }
}
