/*
 * An exception that carries a validation message together with an Error or Warning severity, an
 * optional inner exception and an optional element to refocus. Every constructor that takes no
 * FailureType sets Error. HandleException shows the message in a message box that matches the
 * severity: an OK box for errors, or a Yes/No box with a localized approval line for warnings. It
 * then moves focus to the stored element when that element can take it, and returns the box result
 * so the caller can tell whether a warning was accepted.
 */
using System;
using System.Text;
using System.Windows;

namespace Dravenex.Windows
{
    public sealed class ControlValidationException : Exception
    {
        /// <summary>
        /// Error is 1 and Warning is 2, so the zero value of this enum names neither member;
        /// HandleException's default branch treats such a value as an error.
        /// </summary>
        public enum FailureType
        {
            Error = 1,
            Warning, 
        }

        private readonly FailureType failure;
        private readonly FrameworkElement fwElement;
        private readonly Exception innerException;

        public ControlValidationException(string message)
            : base(message)
        {
            this.failure = FailureType.Error;
        }

        public ControlValidationException(string message, FrameworkElement fwElem)
            : base(message)
        {
            this.failure = FailureType.Error;
            this.fwElement = fwElem;

        }

        public ControlValidationException(string message, Exception innerException)
            : base(message)
        {
            this.failure = FailureType.Error;
            this.innerException = innerException;
        }

        public ControlValidationException(string message, Exception innerException, FrameworkElement fwElem)
            : base(message)
        {
            this.failure = FailureType.Error;
            this.innerException = innerException;
            this.fwElement = fwElem;
        }

        public ControlValidationException(FailureType failure, string message)
            : base(message)
        {
            this.failure = failure;
        }
        
        public ControlValidationException(FailureType failure, string message, FrameworkElement fwElem)
            : base(message)
        {
            this.failure = failure;
            this.fwElement = fwElem;
        }

        public ControlValidationException(FailureType failure, string message, Exception innerException)
            : base(message)
        {
            this.failure = failure;
            this.innerException = innerException;
        }

        public ControlValidationException(FailureType failure, string message, Exception innerException, FrameworkElement fwElem)
            : base(message)
        {
            this.failure = failure;
            this.innerException = innerException;
            this.fwElement = fwElem;
        }

        public FailureType Failure
        {
            get { return this.failure; }
        }

        public FrameworkElement Element
        {
            get { return this.fwElement; }
        }

        /// <summary>
        /// Hides Exception.InnerException. The base constructor gets only the message, so the base
        /// property stays null and only this property returns the stored exception; code that reads
        /// it through an Exception reference sees null.
        /// </summary>
        public new Exception InnerException
        {
            get { return this.innerException; }
        }

        public MessageBoxResult HandleException(string caption)
        {
            // Error and any value other than Warning leave this at No, so only the Warning branch
            // can return Yes.
            MessageBoxResult result = MessageBoxResult.No;
            switch (this.failure)
            {
                case  FailureType.Error :
                // The default label shares the Error branch, so an unknown severity is shown as an
                // error with an OK button.
                default:
                    MessageBox.Show( this.Message, caption, MessageBoxButton.OK, MessageBoxImage.Error );
                    break;
                case FailureType.Warning :
                    // The localized approval text goes after a blank line, below the message, so
                    // the Yes/No buttons answer that question.
                    string warning = this.Message + "\n\n" + Dravenex.Windows.Data.Localizer.GetString("CVE_WarningApprovalMsg");
                    result = MessageBox.Show(warning, caption, MessageBoxButton.YesNo, MessageBoxImage.Warning);
                    break;
            }
            // A null element is skipped, and focus is moved only when the element is visible,
            // enabled and focusable.
            if ((this.fwElement != null) && (this.fwElement.IsVisible) && (this.fwElement.IsEnabled) && (this.fwElement.Focusable))
            {
                this.fwElement.Focus();
            }
            return result;
        }
    }
}
