/*
 * Validates sign-up data in ReturnUserData. First and last names may hold only letters, hyphens
 * and spaces, the phone number must be 10 to 50 characters, and the birth date must show the user
 * is at least 18.
 */
using FluentValidation;
using MiroVio.Models.ApiModels;
using System;

namespace MiroVio.Validation
{
    class SignupPageValidator : AbstractValidator<ReturnUserData>
    {
        public SignupPageValidator()
        {
            RuleFor(signupUser => signupUser.firstName)
               .Cascade(CascadeMode.StopOnFirstFailure)
               .NotEmpty().WithName("First Name")
               .Length(1, 100).WithName("First Name")
               .Matches("^[A-Za-z- ]{1,100}$").WithName("First Name");
            RuleFor(signupUser => signupUser.lastName)
                 .Cascade(CascadeMode.StopOnFirstFailure)
                .NotEmpty().WithName("Last Name")
                .Length(1, 100).WithName("Last Name")
                .Matches("^[A-Za-z- ]{1,100}$").WithName("Last Name");
            RuleFor(signupUser => signupUser.phoneNumber)
                .Cascade(CascadeMode.StopOnFirstFailure)
                .NotEmpty().WithName("Phone Number")
                .Length(10, 50).WithName("Phone Number");
            RuleFor(signupUser => signupUser.birthDate)
                .Must(BeWithinRange).WithMessage("You must be 18 years old or older");
        }

        /// <summary>
        /// Compares calendar dates only, ignoring time of day. A user whose eighteenth birthday is
        /// today passes, and one whose eighteenth birthday is tomorrow fails.
        /// </summary>
        bool BeWithinRange(DateTime dateOfBirth)
        {
            return dateOfBirth.Date <= DateTime.Today.AddYears(-18);
        }
    }
}
