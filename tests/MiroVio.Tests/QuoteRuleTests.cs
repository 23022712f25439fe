/*
 * Tests the validators directly, without the app. Errors looks a validator class up by name,
 * builds it and returns its messages in the order they were produced. Each test changes one model
 * step by step, so every assertion shows which change adds or clears a message. Assert.Equal on a
 * whole array pins both the set of messages and their order. The last test uses Contains instead,
 * because its model leaves most fields empty and other messages appear too.
 */
using FluentValidation;
using MiroVio.Models.ProductModels;
using MiroVio.Validation;
using Xunit;

namespace MiroVio.Tests
{
    // The quote forms' validators: the rules that depend on the cover, the traveller's age and the dates.
    public class QuoteRuleTests
    {
        [Fact]
        public void OnlyThirdPartyOnlyMotorCoverNeedsNoVehicleValue()
        {
            var motor = new MotorPremium
            {
                FULL_NAME = "Kofi Mensah", PHONE_NO = "0241234567", EMAIL = "kofi@example.com", PRODUCT = "MP01", RISK_TYPE = "MR001",
                CURRENCY = "GHS", START_DATE = DateTime.Today, END_DATE = DateTime.Today.AddDays(364), CUBIC_CAPCITY = "CC1",
                SEATING_CAPACITY = 5, REGISTRATION_YEAR = "2020"
            };
            // With PRODUCT MP01 every other field passes, so the missing vehicle value is the only
            // message.
            Assert.Equal(new[] { "'Vehicle Value' must not be empty." }, Errors("MotorQuotePageValidator", motor));

            // The same model under MP02 needs no vehicle value and has no errors at all.
            motor.PRODUCT = "MP02";
            Assert.Empty(Errors("MotorQuotePageValidator", motor));

            // A digit in the name and a nine-digit phone number are each rejected, which gives
            // exactly two messages.
            motor.FULL_NAME = "Kofi 2";
            motor.PHONE_NO = "024123456";
            Assert.Equal(2, Errors("MotorQuotePageValidator", motor).Length);
        }

        [Fact]
        public void TheHomeValuesAskedForFollowTheCoverAndTheEndDateIsChecked()
        {
            var home = new HomePremium
            {
                FULL_NAME = "Akua Darko", PHONE_NUMBER = "0509990000", EMAIL = "akua@example.com", CURRENCY_CODE = "GHS", COVER_CODE = "HC03",
                CONTENT_SI = 60000, START_DATE = DateTime.Today, END_DATE = DateTime.Today.AddDays(100)
            };
            // Under HC03, with only the contents value set and a 100-day term, the model passes.
            Assert.Empty(Errors("HomeQuotePageValidator", home));

            home.COVER_CODE = "HC01";
            // Under HC01 the building value is asked for, even though a contents value is still
            // set.
            Assert.Equal(new[] { "Please enter the value of your building" }, Errors("HomeQuotePageValidator", home));

            home.COVER_CODE = "HC04";
            home.BUILDING_SI = 400000;
            // Two rules fail at once here, and the date message must come before the public
            // liability one for Equal to hold.
            home.END_DATE = DateTime.Today.AddDays(-1);
            Assert.Equal(new[] { "Your End Date cannot be less than your start date", "Please enter a value for public liability" },
                Errors("HomeQuotePageValidator", home));

            home.PL_SI = 50000;
            // Starting today, an end 366 days away is more than a year.
            home.END_DATE = DateTime.Today.AddDays(366);
            Assert.Equal(new[] { "Your End Date cannot be more than 1 year" }, Errors("HomeQuotePageValidator", home));

            home.START_DATE = DateTime.Today.AddDays(21);
            // A start 21 days ahead and an end one year less a day later passes, so the one-year
            // limit runs from the start date and not from today.
            home.END_DATE = home.START_DATE.AddYears(1).AddDays(-1);
            Assert.Empty(Errors("HomeQuotePageValidator", home));
        }

        [Fact]
        public void ATravellerMustBeAnAdultAndTheTripMustEndAfterItStarts()
        {
            var travel = new TravelPremium
            {
                FULL_NAME = "Esi Boateng", PHONE = "0205556666", EMAIL = "esi@example.com", TRAVEL_TYPE = "ST", COUNTRY = "France",
                DOB = DateTime.Today.AddYears(-17), START_DATE = DateTime.Today.AddDays(1), END_DATE = DateTime.Today.AddDays(10)
            };
            Assert.Equal(new[] { "You must be 18 years old or older" }, Errors("TravelQuotePageValidator", travel));

            // One day short of the 18th birthday is still refused.
            travel.DOB = DateTime.Today.AddYears(-18).AddDays(1);
            Assert.Equal(new[] { "You must be 18 years old or older" }, Errors("TravelQuotePageValidator", travel));

            // Exactly 18 years passes the age rule, so only the end date, today, being before the
            // start, tomorrow, is reported.
            travel.DOB = DateTime.Today.AddYears(-18);
            travel.END_DATE = DateTime.Today;
            Assert.Equal(new[] { "Your End Date cannot be less than your start date" }, Errors("TravelQuotePageValidator", travel));
        }

        [Fact]
        public void AMotorBuyerMustHaveTurnedEighteen()
        {
            // The cutoff is taken from the UTC date. The rest of the model is empty, so only the
            // presence of this one message is checked.
            var motor = new MotorPremium { DOB = DateTime.UtcNow.Date.AddYears(-18).AddDays(1) };
            Assert.Contains("You must be 18 years and above to buy this policy", Errors("MotorPremiumValidator", motor));

            motor.DOB = DateTime.UtcNow.Date.AddYears(-18);
            Assert.DoesNotContain("You must be 18 years and above to buy this policy", Errors("MotorPremiumValidator", motor));
        }

        private static string[] Errors(string validator, object model)
        {
            // The type is looked up by name in the assembly holding QuoteRequestValidator and
            // built through its parameterless constructor. An unknown name makes GetType return
            // null and CreateInstance throw. Using the non-generic IValidator with a
            // ValidationContext<object> lets one helper validate any model type.
            var rules = (IValidator)Activator.CreateInstance(typeof(QuoteRequestValidator).Assembly.GetType("MiroVio.Validation." + validator));
            return rules.Validate(new ValidationContext<object>(model)).Errors.Select(e => e.ErrorMessage).ToArray();
        }
    }
}
