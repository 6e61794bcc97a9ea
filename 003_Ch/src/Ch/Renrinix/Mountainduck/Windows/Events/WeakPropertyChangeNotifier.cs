using System;
using System.Windows;
using System.Windows.Data;

namespace ch.renrinix.mountainduck.windows.Events {
    /// <summary>
    /// EventNotifier is a dependency object that can be used to easily receive an event from a
    /// dependency property change in a weak referencing style.
    /// If the target property source is finalized, the weak notifier will expire.
    /// </summary>
    public class WeakPropertyChangeNotifier : DependencyObject, IDisposable {

        /// <summary>
        /// Stores the weak reference to the property source.
        /// </summary>
        private readonly WeakReference _propertySource;

        /// <summary>
        /// Event that is raised when an event has been detected on the target property.
        /// </summary>
        public event EventHandler ValueChanged;

        /// <summary>
        /// Constructor to use in order to initialize a new instance of this class for a given property.
        /// </summary>
        public WeakPropertyChangeNotifier(DependencyObject propertySource, string path)
            : this(propertySource, new PropertyPath(path)) { }

        /// <summary>
        /// Constructor to use in order to initialize a new instance of this class for a given property.
        /// </summary>
        public WeakPropertyChangeNotifier(DependencyObject propertySource, DependencyProperty property)
            : this(propertySource, new PropertyPath(property)) { }

        /// <summary>
        /// Constructor to use in order to initialize a new instance of this class.
        /// </summary>
        public WeakPropertyChangeNotifier(DependencyObject propertySource, PropertyPath property) {
            // Both arguments are required; a null throws before any binding is created.
            if (propertySource == null) {
                throw new ArgumentNullException("propertySource");
            } else if (property == null) {
                throw new ArgumentNullException("property");
            }

            // hold a weak reference to the source object
            _propertySource = new WeakReference(propertySource);

            // Bind this object's Value property to the path
            var binding = new Binding();
            binding.Path = property;
            binding.Mode = BindingMode.OneWay;
            binding.Source = propertySource;
            // The OneWay binding copies each change of the source path into Value, and the
            // ValueProperty callback turns that into ValueChanged, so the event fires only when
            // the bound value actually differs from the previous one.
            BindingOperations.SetBinding(this, ValueProperty, binding);
        }

        /// <summary>
        /// Gets the property source, or null once it is no longer alive.
        /// </summary>
        public DependencyObject PropertySource {
            get {
                // IsAlive and Target are read separately, so the source can be collected in
                // between; the as-cast then yields null. Any exception while reading the reference
                // is also reported as null.
                try {
                    return _propertySource.IsAlive ? (_propertySource.Target as DependencyObject) : null;
                } catch {
                    return null;
                }
            }
        }

        /// <summary>
        /// Property handler, acts a a sink for notification.
        /// Simply redirects the notification to the callback (if set).
        /// </summary>
        private static void OnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            var notifier = (WeakPropertyChangeNotifier)d;
            if (notifier.ValueChanged != null) {
                // Raised with EventArgs.Empty; handlers read the new value from Value on the
                // sender.
                notifier.ValueChanged(notifier, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Gets the event value.
        /// </summary>
        [System.ComponentModel.Description("Returns/sets the value of the property")]
        [System.ComponentModel.Category("Behavior")]
        [System.ComponentModel.Bindable(true)]
        public object Value {
            get => GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        /// <summary>
        /// Identifies the Value dependency property.
        /// </summary>
        public static readonly DependencyProperty ValueProperty
            = DependencyProperty.Register("Value",
                typeof(object),
                typeof(WeakPropertyChangeNotifier),
                new FrameworkPropertyMetadata(null, OnPropertyChanged));

        /// <summary>
        /// Unsubscribe from the given event
        /// </summary>
        public void Dispose() {
            // Handlers stay subscribed, but once the binding is cleared Value no longer follows
            // the source, so source changes raise no further ValueChanged.
            BindingOperations.ClearBinding(this, ValueProperty);
        }
    }
}
