/*
 * Defines the FluentValidation rules for a home insurance quote. Contact fields get length and
 * format checks. The policy must end after it starts and within 365 days of the start. The cover
 * code decides which sum-insured amounts are required.
 */
using FluentValidation;
using MiroVio.Models.ProductModels;
using System;
using Xamarin.Forms;

namespace MiroVio.Validation
{
    class HomeQuotePageValidator : AbstractValidator<HomePremium>
    {
        public HomeQuotePageValidator()
        {
            // The regex also limits the name to 100 characters and allows only letters, hyphens
            // and spaces, so a name with an apostrophe or a digit fails.
            RuleFor(homePremium => homePremium.FULL_NAME).Length(1, 100).WithName("Name").Matches("^[A-Za-z- ]{1,100}$").WithName("Name");
            RuleFor(homePremium => homePremium.PHONE_NUMBER).Length(10).WithName("Phone Number");
            RuleFor(homePremium => homePremium.EMAIL).Length(3, 50).EmailAddress().WithName("Email Address");
            RuleFor(homePremium => homePremium.START_DATE)
                .NotEmpty().WithMessage("Please select a valid start date greater than or equal today");
            RuleFor(homePremium => homePremium.END_DATE)
                .NotEmpty().WithMessage("Please select a valid end date")
                .LessThanOrEqualTo(homePremium => homePremium.START_DATE.AddDays(365)).WithMessage("Your End Date cannot be more than 1 year")
                .GreaterThan(homePremium => homePremium.START_DATE).WithMessage("Your End Date cannot be less than your start date");
            RuleFor(homePremium => homePremium.CURRENCY_CODE).NotEmpty().WithMessage("Please select currency type");
            RuleFor(homePremium => homePremium.COVER_CODE).NotEmpty().WithMessage("Please choose cover");

            // Each amount is required unless the cover code excludes it. An empty COVER_CODE fails
            // its own rule but still makes both the building and contents amounts required.
            RuleFor(homePremium => homePremium.BUILDING_SI).NotEmpty().WithMessage("Please enter the value of your building")
                .When(h => h.COVER_CODE != "HC03");

            RuleFor(homePremium => homePremium.CONTENT_SI).NotEmpty().WithMessage("Please enter the value of your contents")
                .When(h => h.COVER_CODE != "HC01");

            RuleFor(h => h.PL_SI).NotEmpty().WithMessage("Please enter a value for public liability")
                .When(h => h.COVER_CODE == "HC04" || h.COVER_CODE == "HC05");
        }
    }
}
