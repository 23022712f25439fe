/*
 * Checks a quote request entity for required contact, property and policy fields, each with its
 * own prompt-style message.
 */
using FluentValidation;
using MiroVio.Models.Entities;

namespace MiroVio.Validation
{
    public class QuoteRequestValidator : AbstractValidator<INS_QT_REQUEST>
    {
        public QuoteRequestValidator()
        {
            RuleFor(r => r.FULL_NAME)
                .NotEmpty().WithMessage("Please enter your name");

            RuleFor(r => r.CONTACT_NO)
                .NotEmpty().WithMessage("Please enter your contact number");

            RuleFor(r => r.EMAIL)
                .NotEmpty().WithMessage("Please enter your email");

            RuleFor(r => r.REQ_DETAILS)
                .NotEmpty().WithMessage("Please enter some details about your property");

            // NotEmpty rejects null, empty or whitespace text and a type's default value, such as
            // zero for a number.
            RuleFor(r => r.SUM_ASSURED)
                .NotEmpty().WithMessage("Please enter the value of your property");

            RuleFor(r => r.DURATION_WKS)
                .NotEmpty().WithMessage("Please enter the duration of the policy");
        }
    }
}
