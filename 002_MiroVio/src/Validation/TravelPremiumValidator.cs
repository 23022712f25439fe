/*
 * Validates a completed travel premium form with FluentValidation: name, phone, occupation,
 * destination details, passport, citizenship and beneficiary fields. The destination country is
 * required only when TRAVEL_TYPE is not "MT". Rules for every property are evaluated, so one call
 * can report several failures together.
 */
using System;
using FluentValidation;
using MiroVio.Models.ProductModels;

namespace MiroVio.Validation
{
    class TravelPremiumValidator : AbstractValidator<TravelPremium>
    {
        public TravelPremiumValidator()
        {
            RuleFor(travelPremium => travelPremium.FULL_NAME)
                .NotEmpty()
                .Length(1, 100).WithName("Name");

            // Length(10) means exactly ten characters: "0123456789" passes, while nine or eleven
            // characters fail.
            RuleFor(travelPremium => travelPremium.PHONE)
                .NotEmpty()
                .Length(10).WithName("Phone Number");

            // NotNull accepts an empty string; only a missing value fails.
            RuleFor(travelPremium => travelPremium.OCCUPATION).NotNull()
                .WithName("Occupation");

            // For TRAVEL_TYPE "MT" the country check is skipped; any other value, including null,
            // requires COUNTRY.
            When(travelPremium => travelPremium.TRAVEL_TYPE != "MT",
                () =>
                {
                    RuleFor(travelPremium => travelPremium.COUNTRY)
                        .NotEmpty()
                        .WithMessage("Please select destination country");
                });

            // Destination phone must be 10 to 20 characters; a second rule further down also
            // requires it to be non-empty, with its own message.
            RuleFor(travelPremium => travelPremium.DEST_PHONE)
                .NotEmpty()
                .Length(10, 20).WithName("Destination Phone Number");

            RuleFor(travelPremium => travelPremium.PASSPORT_NO)
                .NotEmpty()
                .WithMessage("Please enter your passport number");

            RuleFor(travelPremium => travelPremium.ISSUING_COUNTRY)
                .NotEmpty()
                .WithMessage("Please select your passport's issuing country");

            RuleFor(travelPremium => travelPremium.CITIZENSHIP)
                .NotEmpty()
                .WithMessage("Please select your citizenship");

            RuleFor(travelPremium => travelPremium.BENEFICIARY)
                .NotEmpty()
                .WithMessage("Please enter your beneficiary's name");

            // Beneficiary contact uses the same 10 to 20 character range as the destination phone.
            RuleFor(travelPremium => travelPremium.BENEFICIARY_CONTACT)
                .NotEmpty()
                .Length(10, 20).WithName(" Beneficiary Phone Number");

            RuleFor(travelPremium => travelPremium.BENEFICIARY_RELATION)
                .NotEmpty()
                .WithMessage("Please select your relationship with beneficiary");


            RuleFor(travelPremium => travelPremium.DES_ADDRESS)
                .NotEmpty()
                .WithMessage("Please enter your destination address");

            RuleFor(travelPremium => travelPremium.DEST_PHONE)
                .NotEmpty()
                .WithMessage("Please enter your destination contact number");


        }

        private bool BeWithinRange(DateTime dateOfBirth) => DateTime.Today.Year - dateOfBirth.Year >= 18;
    }
}
