/*
 * Backs the rename dialog: it holds the proposed name and the names already taken, and validates
 * the name when IsCorrect is read. Show makes it visible, and Ok or Cancel hides it and raises
 * Finished with true or false.
 */
using System;
using System.Linq;

namespace Teldetix.Ntable.RecodingAndWeighting
{
    class Rename : NotifyPropertyChangedClass
    {

        private string _text;

        /// <summary>
        /// A new text re-notifies IsEmpty and IsCorrect, so the view re-checks and redraws the
        /// error message.
        /// </summary>
        public string Text
        {
            get { return _text; }
            set
            {
                if (Text == value)
                    return;
                _text = value;
                NotifyPropertyChanged("Text");
                NotifyPropertyChanged("IsEmpty");
                NotifyPropertyChanged("IsCorrect");
            }
        }

        private string[] _valuesAlreadyInUse;

        public string[] ValuesAlreadyInUse
        {
            get { return _valuesAlreadyInUse; }
            set
            {
                _valuesAlreadyInUse = value;
                NotifyPropertyChanged("IsCorrect");
            }
        }

        /// <summary>
        /// Reading IsCorrect also sets ErrorText. A name needs at least one non-blank character,
        /// only letters, digits and underscores, and no match in ValuesAlreadyInUse ignoring case.
        /// So "Q1_new" passes unless already taken, and "Q1 new" fails because of the space.
        /// </summary>
        public bool IsCorrect
        {
            get
            {
                return AddIn.ExecSafe(() =>
                    {
                        var isCorrect = !Text.IsNullOrWhiteSpace() && Text.All(c => char.IsLetterOrDigit(c) || c == '_');
                        if (isCorrect)
                        {
                            if (ValuesAlreadyInUse.ContainsIC(Text))
                            {
                                ErrorText = "A column with this name already exists.";
                                isCorrect = false;
                            }
                            else
                            { ErrorText = null; }
                        }
                        else
                        {
                            ErrorText = "Your entry doesn’t meet the specifications for new variable names. Please check and try again.";
                        }
                        return isCorrect;
                    });
            }
        }

        public bool IsEmpty
        {
            get { return Text.IsNullOrWhiteSpace(); }
        }

        private string _errorText;

        public string ErrorText
        {
            get { return _errorText; }
            set
            {
                _errorText = value;
                NotifyPropertyChanged("ErrorText");
            }
        }

        private bool _visible;

        public bool Visible
        {
            get { return _visible; }
            private set
            {
                _visible = value;
                NotifyPropertyChanged("Visible");
            }
        }

        public event Action<bool> Finished;


        public void Show()
        {
            Visible = true;
        }

        public void Ok()
        {
            Visible = false;
            Finished?.Invoke(true);
        }

        public void Cancel()
        {
            Visible = false;
            Finished?.Invoke(false);
        }
    }
}
