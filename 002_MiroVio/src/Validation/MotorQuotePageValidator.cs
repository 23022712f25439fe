/*
 * Declares FluentValidation rules for a motor quote form bound to MotorPremium, covering contact
 * details, product, vehicle type, currency, dates and vehicle details. Each RuleFor is checked on
 * its own when a caller runs the validator. The names or messages given become the error text
 * shown for each field.
 */
using FluentValidation;
using MiroVio.Models.ProductModels;

namespace MiroVio.Validation
{
    class MotorQuotePageValidator : AbstractValidator<MotorPremium>
    {
        public MotorQuotePageValidator()
        {
            // StopOnFirstFailure keeps only the first failing check's message, so an empty name is
            // not also reported by Length and Matches. The pattern admits only letters, hyphens
            // and spaces: "Ab-cd ef" passes and "Ab1" fails.
            RuleFor(motorPremium => motorPremium.FULL_NAME)
                .Cascade(CascadeMode.StopOnFirstFailure)
                .NotEmpty().WithName("Name")
                .Length(1, 100).WithName("Name")
                .Matches("^[A-Za-z- ]{1,100}$").WithName("Name");
            // Length(10) demands exactly ten characters and does not check that they are digits.
            RuleFor(motorPremium => motorPremium.PHONE_NO)
                .Cascade(CascadeMode.StopOnFirstFailure)
                .NotEmpty().WithName("Phone Number")
                .Length(10).WithName("Phone Number");
            RuleFor(motorPremium => motorPremium.EMAIL)
               .Cascade(CascadeMode.StopOnFirstFailure)
               .NotEmpty().WithName("Email Address")
               .Length(3, 50).WithName("Email Address")
               .EmailAddress().WithName("Email Address");
            RuleFor(motorPremium => motorPremium.PRODUCT)
                .NotNull().WithName("Product");
            RuleFor(motorPremium => motorPremium.RISK_TYPE)               
                .NotNull().WithMessage("Please select a vehicle type")
                .NotEmpty().WithMessage("Please select a vehicle type"); 
            RuleFor(motorPremium => motorPremium.CURRENCY)
                .NotNull().WithMessage("Please select a currency type");
            // Vehicle value is required unless the product is MP02. A null product also satisfies
            // the condition, so the value is then required too.
            When(p => p.PRODUCT != "MP02",
                () => { RuleFor(motorPremium => motorPremium.VEHICAL_VAL)
                            .NotEmpty().WithName("Vehicle Value");
                    
                });

            RuleFor(motorPremium => motorPremium.START_DATE)
                .NotEmpty().WithMessage("Please select a start date");
            RuleFor(motorPremium => motorPremium.END_DATE)
                .NotEmpty().WithMessage("Please select a valid end date");

            RuleFor(motorPremium => motorPremium.CUBIC_CAPCITY)
                .NotNull().WithName("Cubic capacity");

            RuleFor(motorPremium => motorPremium.SEATING_CAPACITY)
                .NotEmpty().WithName("Number of seats");//adding the rules

            RuleFor(motorPremium => motorPremium.REGISTRATION_YEAR)
                .NotNull().WithMessage("Please select your vehicle's Registration year");
        }  
    }
}
