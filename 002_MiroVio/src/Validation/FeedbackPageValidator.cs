/*
 * Validates a submitted Feedback with FluentValidation: the message must be present and at most
 * 1000 characters, and both the phone number and the email address are required and checked for
 * length.
 */
using FluentValidation;
using MiroVio.Models.ApiModels;

namespace MiroVio.Validation
{
    class FeedbackPageValidator : AbstractValidator<Feedback>
    {
        public FeedbackPageValidator() {
            RuleFor(feedback => feedback.Message).NotEmpty().WithMessage("Please write a message to us. Thank you.").Length(1, 1000).WithMessage("Message is too long. Please summarize it. Thank you.");
            // Length(10) demands exactly ten characters, so any shorter or longer phone number
            // fails.
            RuleFor(feedback => feedback.ContactNumber).NotEmpty().WithName("Phone Number").Length(10).WithName("Phone Number");
            RuleFor(feedback => feedback.EmailAddress).NotEmpty().WithName("Email Address").Length(3, 50).WithName("Email Address").EmailAddress().WithName("Email Address");
        }
    }
}
