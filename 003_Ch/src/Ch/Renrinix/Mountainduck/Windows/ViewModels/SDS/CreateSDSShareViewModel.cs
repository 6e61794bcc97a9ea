using System;
using System.Collections;
using System.ComponentModel;
using System.Reactive;
using System.Runtime.CompilerServices;
using ch.renrinix.mountainduck.windows.Validation;
using ReactiveUI;

namespace ch.renrinix.mountainduck.windows.ViewModels.SDS
{
    public abstract class CreateSDSShareViewModel<T> : ReactiveObject, INotifyDataErrorInfo where T : CreateSDSShareViewModel<T>
    {
        private readonly FluentValidator<T> validator;

        protected CreateSDSShareViewModel(FluentValidator<T> validator)
        {
            this.validator = validator;
            validator.ErrorsChanged += (s, e) => ErrorsChanged?.Invoke(this, e);
            Create = ReactiveCommand.Create(() =>
            {
                if (Validate())
                {
                    OnCreate();
                }
            });
        }

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        public ReactiveCommand<Unit, Unit> Create { get; }

        public bool HasErrors => validator.HasErrors;

        public IEnumerable GetErrors(string propertyName) => validator.GetErrors(propertyName);

        public bool Validate() => validator.Validate((T)this).IsValid;

        protected abstract void OnCreate();

        protected void Changed([CallerMemberName] string propertyName = null)
        {
            this.RaisePropertyChanged(propertyName);
            Validate();
        }
    }
}
