/*
 * Extends a FluentValidation validator so it also reports results to data binding through
 * INotifyDataErrorInfo. Each Validate call replaces the stored failures with the new ones. It then
 * raises ErrorsChanged once for each property that had errors before or has them now, so bound
 * controls clear stale messages as well as show new ones. GetErrors reads only the stored list, so
 * it returns nothing until Validate has run.
 */
using FluentValidation;
using FluentValidation.Results;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace ch.renrinix.mountainduck.windows.Validation {
    public class FluentValidator<T> : AbstractValidator<T>, INotifyDataErrorInfo {
        private bool hasErrors;

        public event System.EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        public bool HasErrors {
            get { return hasErrors; }
        }

        /// <summary>
        /// Rebuilt on every read, grouping messages by property name. A name with no failures
        /// yields an empty sequence rather than throwing.
        /// </summary>
        protected ILookup<string, string> ErrorLookup {
            get {
                return Errors.ToLookup(x => x.PropertyName, x => x.ErrorMessage);
            }
        }

        protected List<ValidationFailure> Errors {
            get;
        } = new List<ValidationFailure>();

        public IEnumerable GetErrors(string propertyName) {
            // A null or blank name asks for errors of the whole object, answered here with every
            // stored message.
            if (string.IsNullOrWhiteSpace(propertyName)) {
                return Errors.Select(x => x.ErrorMessage);
            } else {
                return ErrorLookup[propertyName];
            }
        }

        public override ValidationResult Validate(ValidationContext<T> context) {
            var result = base.Validate(context);

            hasErrors = !result.IsValid;
            // Old failures are copied before clearing so that properties that just became valid
            // still get a change notification.
            var removedErrors = new List<ValidationFailure>(Errors);
            Errors.Clear();
            Errors.AddRange(result.Errors);

            foreach (var errorName in removedErrors.Concat(Errors).Select(x => x.PropertyName).Distinct()) {
                RaiseErrorsChanged(errorName);
            }
            return result;
        }

        protected virtual void OnErrorsChanged(DataErrorsChangedEventArgs e) {
            ErrorsChanged?.Invoke(this, e);
        }

        private void RaiseErrorsChanged(string propertyName) {
            OnErrorsChanged(new DataErrorsChangedEventArgs(propertyName));
        }
    }
}
