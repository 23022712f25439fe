/*
 * Defines the FluentValidation rules for a motor insurance premium request: the applicant's
 * contact and identity details, the vehicle's description and the policy dates. Most fields only
 * need to be present. The vehicle value is required depending on the product code, and the date of
 * birth is checked against an 18-year age limit.
 */
using FluentValidation;
using MiroVio.Models.ProductModels;
using System;
using Xamarin.Forms;

namespace MiroVio.Validation
{
    class MotorPremiumValidator : AbstractValidator<MotorPremium>
    {
        public MotorPremiumValidator()
        {
            RuleFor(motorPremium => motorPremium.FULL_NAME).NotEmpty().Length(1, 100).WithName("Name");
            RuleFor(motorPremium => motorPremium.PHONE_NO).NotEmpty().Length(10).WithName("Phone Number");
            // NotNull rejects only null, so an empty string passes this rule and the other
            // NotNull-only rules, unlike the fields checked with NotEmpty.
            RuleFor(motorPremium => motorPremium.OCCUPATION).NotNull().WithMessage("Please provide your occupation.");
            RuleFor(motorPremium => motorPremium.PRODUCT).NotNull().WithName("Product");
            // An empty string passes NotNull but fails NotEmpty, which has no custom message, so
            // the library's default text is shown for that case.
            RuleFor(motorPremium => motorPremium.RISK_TYPE).NotNull().WithMessage("Please select a vehicle use").NotEmpty();
            RuleFor(motorPremium => motorPremium.CURRENCY).NotNull().WithMessage("Please select a currency type");
            
            // The vehicle value is required for every product except MP02, and a null PRODUCT
            // still requires it.
            RuleFor(motorPremium => motorPremium.VEHICAL_VAL).NotEmpty()
                .WithName("Vehicle Value")
                .When(p => p.PRODUCT != "MP02");
            
            RuleFor(motorPremium => motorPremium.SEATING_CAPACITY).NotEmpty().WithName("Number of seats");
            RuleFor(motorPremium => motorPremium.VEHICLE_MAKE).NotNull().WithMessage("Please select your vehicle's Make");
            RuleFor(motorPremium => motorPremium.YEAR_MANUFACTURE).NotNull().WithMessage("Please select year of manufacture").NotEmpty();
            RuleFor(motorPremium => motorPremium.CUBIC_CAPCITY).NotNull().WithName("Cubic capacity");
            RuleFor(motorPremium => motorPremium.VEHICLE_MODEL).NotNull().WithMessage("Please enter your vehicle's Model");
            RuleFor(motorPremium => motorPremium.BODY_TYPE).NotNull().WithMessage("Please select your vehicle's Body Type");
            RuleFor(motorPremium => motorPremium.CHASIS_NO).NotNull().WithMessage("Please provice your vehicle's Chassis Number");
            RuleFor(motorPremium => motorPremium.REGISTRATION_NUMBER).NotNull().WithMessage("Please enter your vehicle's Registration Number");
            RuleFor(motorPremium => motorPremium.START_DATE).NotEmpty().WithMessage("Please select a start date");
            RuleFor(motorPremium => motorPremium.END_DATE).NotEmpty().WithMessage("Please select an end date");
            RuleFor(motorPremium => motorPremium.REGISTRATION_YEAR).NotNull().WithMessage("Please select your vehicle's Registration year");
            RuleFor(m => m.ID).NotEmpty().WithMessage("Please provide an ID");
            RuleFor(m => m.ID_TYPE).NotEmpty().WithMessage("Please select an ID type");
            // Must treats a missing date as valid, so only NotNull reports that case. The cutoff
            // is today's UTC date minus 18 years: a birth date on that day passes, and one a day
            // later fails.
            RuleFor(m => m.DOB).Must(dob => !dob.HasValue || dob.Value.Date <= DateTime.UtcNow.Date.AddYears(-18)).WithMessage("You must be 18 years and above to buy this policy").NotNull().WithMessage("Please select your Date of Birth");
        }
    }
}
