/*
 * Validates a CLAIMS entity with FluentValidation: name (1 to 100 characters), phone (exactly 10
 * characters), a well-formed email, product code and description must all be present.
 */
using FluentValidation;
using MiroVio.Models.Entities;
using System;

namespace MiroVio.Validation
{
    class ClaimsPageValidator : AbstractValidator<CLAIMS>
    {
        public ClaimsPageValidator()
        {
            RuleFor(claims => claims.PERSON_NAME).NotEmpty().WithName("Name").Length(1, 100).WithName("Name");
            RuleFor(claims => claims.PERSON_TEL).NotEmpty().WithName("Phone Number").Length(10).WithName("Phone Number");
            RuleFor(claims => claims.PERSON_EMAIL).NotEmpty().WithName("Email Address").EmailAddress().WithName("Email Address");
            RuleFor(c => c.PRODUCT_CODE).NotEmpty().WithMessage("Please select a product type");

            // The null check inside When keeps StartsWith from throwing; with PRODUCT_CODE "M1"
            // the rule runs, while with null or "P1" it is skipped.
            RuleFor(c => c.VEH_REG_NO)
            .NotEmpty()
            .WithMessage("Please provide your vehicle registratiion number")
			.When(c => c.PRODUCT_CODE != null && c.PRODUCT_CODE.StartsWith("M"));

			RuleFor(c => c.CLM_DESC)
            .NotEmpty()
            .WithMessage("Please a description of the incident");
        }
    }
}
