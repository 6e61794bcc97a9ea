/*
 * Wraps report text held in a StringBuilder, comparing and hashing reports by their current text
 * so reports with equal content count as equal.
 */
using System.Text;

namespace ch.renrinix.mountainduck.windows.Reporting {
    public class ExceptionReport {
        private readonly StringBuilder _reportString;

        public ExceptionReport(StringBuilder stringBuilder) {
            _reportString = stringBuilder;
        }

        public override bool Equals(object obj) {
            return obj is ExceptionReport other && this.Equals(other);
        }

        public override int GetHashCode() {
            // The builder is kept by reference. If the caller appends to it after the report is
            // used as a dictionary key, its hash changes.
            return _reportString.ToString().GetHashCode();
        }

        public override string ToString() {
            return _reportString.ToString();
        }

        private bool Equals(ExceptionReport obj) {
            return object.Equals(obj._reportString.ToString(), this._reportString.ToString());
        }
    }
}
