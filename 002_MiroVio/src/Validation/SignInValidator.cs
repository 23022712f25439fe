/*
 * Requires both username and password on SignInData to be non-empty, with no format or length
 * limits.
 */
using FluentValidation;
using MiroVio.Models.ApiModels;

namespace MiroVio.Validation
{
    class SignInValidator : AbstractValidator<SignInData>
    {
        public SignInValidator()
        {
            RuleFor(signinUser => signinUser.userName)
                .NotEmpty().WithName("Username");
            RuleFor(signinUser => signinUser.password)
                .NotEmpty().WithName("Password");
        }
    }
}
