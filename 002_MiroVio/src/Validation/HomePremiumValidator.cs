/*
 * Declares FluentValidation rules for a HomePremium request. Contact and policy fields are
 * required in every case. Building, contents and public liability fields are required only for
 * certain COVER_CODE values. The end date is checked against the start date, so the period must
 * end after it and within 365 days.
 */
using System;
using FluentValidation;
using MiroVio.Models;
using MiroVio.Models.ProductModels;

namespace MiroVio.Validation {
    class HomePremiumValidator : AbstractValidator<HomePremium> {
        public HomePremiumValidator() {
            RuleFor(homePremium => homePremium.FULL_NAME).NotEmpty().WithName("Name").Length(1,100).WithName("Name");
            RuleFor(homePremium => homePremium.PHONE_NUMBER).NotEmpty().WithName("Phone Number").Length(10).WithName("Phone Number");
            RuleFor(homePremium => homePremium.EMAIL).EmailAddress().WithName("Email Address").NotEmpty().WithMessage("Please enter your email address");
            RuleFor(homePremium => homePremium.ADDRESS).NotEmpty().WithMessage("Please provide your address");
            RuleFor(homePremium => homePremium.OCCUPATION).NotEmpty().WithMessage("Please enter your occupation");
            RuleFor(homePremium => homePremium.CURRENCY_CODE).NotEmpty().WithMessage("Please select currency type");
            RuleFor(homePremium => homePremium.COVER_CODE).NotEmpty().WithMessage("Please choose cover");
            // A building value is required for every cover code except HC03, including when no
            // code is given; the building description below follows the same condition.
            RuleFor(homePremium => homePremium.BUILDING_SI).NotEmpty().WithMessage("Please enter the value of your building").When(h => h.COVER_CODE != "HC03");
            // The contents value, description and list share the opposite condition: all three are
            // required unless COVER_CODE is HC01, so any other code, or none, demands them.
            RuleFor(homePremium => homePremium.CONTENT_SI).NotEmpty().WithMessage("Please enter the value of the contents").When(h => h.COVER_CODE != "HC01");
            RuleFor(h => h.BUILDING_LOCATION).NotEmpty().WithMessage("Please provide the location of your building");
            RuleFor(h => h.BUILDING_DESCRIPTION).NotEmpty().WithMessage("Please provide a description of your building").When(h => h.COVER_CODE != "HC03");
            RuleFor(h => h.CONTENT_DESCRIPTION).NotEmpty().WithMessage("Please provide a description of the contents").When(h => h.COVER_CODE != "HC01");
            RuleFor(h => h.CONTENT_LIST).NotEmpty().WithMessage("Please provide a list of the contents").When(h => h.COVER_CODE != "HC01");
            RuleFor(homePremium => homePremium.START_DATE).NotEmpty().WithMessage("Please select a valid start date greater than or equal today");
            // NotEmpty rejects a default DateTime. The end must be strictly after the start and no
            // later than start plus 365 days: with a start on day 0, an end on day 365 passes and
            // an end on day 366 fails.
            RuleFor(homePremium => homePremium.END_DATE).NotEmpty().WithMessage("Please select a valid end date").LessThanOrEqualTo(homePremium => homePremium.START_DATE.AddDays(365))
                .WithMessage("Your End Date cannot be more than 1 year").GreaterThan(homePremium => homePremium.START_DATE).WithMessage("Your End Date cannot be less than your start date");
            // Public liability is required only when COVER_CODE is HC04 or HC05; for any other
            // code it is not checked.
            RuleFor(h => h.PL_SI).NotEmpty().WithMessage("Please enter a value for public liability").When(h => h.COVER_CODE == "HC04" || h.COVER_CODE == "HC05");

        }
    }
}
