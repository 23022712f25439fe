/*
 * Base class for view models: it raises PropertyChanged and holds the page's navigation and a
 * FluentValidation validator. ValidatorExtensions lets a non-generic IValidator check any object
 * by wrapping it in a ValidationContext<object>.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using FluentValidation;
using FluentValidation.Results;
using Xamarin.Forms;

namespace MiroVio.ViewModels
{
    public class BaseViewModel : INotifyPropertyChanged
    {
        protected INavigation _navigation;
        private IValidator _validator;

        public event PropertyChangedEventHandler PropertyChanged;

        public INavigation Navigation
        {
            get => _navigation;
            set => _navigation = value;
        }

        public IValidator Validator
        {
            get => _validator;
            set => _validator = value;
        }

        /// <summary>
        /// CallerMemberName supplies the property name when a setter calls this with no argument;
        /// the subclasses shown pass the name explicitly.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public static class ValidatorExtensions
    {
        public static ValidationResult Validate(this IValidator validator, object instance)
        {
            // The argument here is an IValidationContext, so the interface's own Validate is
            // chosen rather than this extension.
            return validator.Validate(new ValidationContext<object>(instance));
        }
    }
}
