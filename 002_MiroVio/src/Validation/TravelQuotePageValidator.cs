/*
 * Validates the travel quote page: name, phone and email format, destination country unless
 * TRAVEL_TYPE is "MT", an applicant of at least 18, and a start and end date window.
 */
using System;
using FluentValidation;
using MiroVio.Models.ProductModels;

namespace MiroVio.Validation
{
    class TravelQuotePageValidator : AbstractValidator<TravelPremium>
    {
        public TravelQuotePageValidator()
        {
            // Name must be 1 to 100 letters, hyphens or spaces, so a name with digits or an
            // apostrophe fails.
            RuleFor(travelPremium => travelPremium.FULL_NAME)
                .NotEmpty()
                .Length(1, 100).WithName("Name")
                .Matches("^[A-Za-z- ]{1,100}$").WithName("Name");

            RuleFor(travelPremium => travelPremium.PHONE)
                .NotEmpty()
                .Length(10).WithName("Phone Number");

            // Email must be 3 to 50 characters and also pass FluentValidation's email format
            // check.
            RuleFor(travelPremium => travelPremium.EMAIL)
                .NotEmpty()
                .Length(3, 50)
                .EmailAddress().WithName("Email Address");

            When(travelPremium => travelPremium.TRAVEL_TYPE != "MT",
                () =>
                {
                    RuleFor(travelPremium => travelPremium.COUNTRY)
                        .NotEmpty()
                        .WithMessage("Please select destination country");
                });

            RuleFor(travelPremium => travelPremium.DOB)
                .Must(BeWithinRange)
                .WithMessage("You must be 18 years old or older");


            // START_DATE must be set and earlier than the current time plus 365 days, measured
            // when validation runs.
            RuleFor(travelPremium => travelPremium.START_DATE)
                .NotEmpty()
                .WithMessage("Your Start Date cannot be before today")
                .LessThan(travelPremium => DateTime.Now.AddDays(365))
                .WithMessage("Your End Date cannot be more than 1 year");

            // END_DATE must be strictly later than START_DATE, so equal values fail.
            RuleFor(travelPremium => travelPremium.END_DATE)
                .NotEmpty()
                .WithMessage("Please select a valid end date")
                .GreaterThan(travelPremium => travelPremium.START_DATE)
                .WithMessage("Your End Date cannot be less than your start date");

        }

        /// <summary>
        /// Compares whole dates: if today is 10 March, a birth date of 10 March eighteen years
        /// earlier passes, and 11 March of that year fails.
        /// </summary>
        private bool BeWithinRange(DateTime dateOfBirth) => dateOfBirth.Date <= DateTime.Today.AddYears(-18);
    }
}
