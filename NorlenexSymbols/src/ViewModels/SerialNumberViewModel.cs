/*
 * Holds a serial-number range as start, end and a format chosen from six fixed patterns. A
 * symbol's Data is parsed as start=end=format. DisplayStart and DisplayEnd render the bounds
 * zero-padded to three digits for 000-999 and without leading zeros for 0-999. Under any other
 * format they show the text as entered. Changing the format clears both bounds.
 */
using Utils.MVVM;
using System.Collections.Generic;

namespace Norlenex.Symbols.ViewModels
{
    public class SerialNumberViewModel : ObservableObject
    {
        private List<string> _formats = new List<string>
        {
            "0-999", "000-999", "a-z", "A-Z", "0.0-99.0", "0.00-99.00"
        };

        private string _format = "0-999";
        private string _start = "";
        private string _end = "";

        /// <summary>
        /// Data must contain at least two '=' characters, or the array indexing throws. For
        /// example, "5=120=000-999" gives Start "5", End "120" and Format "000-999". Format is
        /// assigned first because its setter clears the bounds.
        /// </summary>
        public SerialNumberViewModel(Symbol serialNumber)
        {
            var parts = serialNumber.Data.Split(new char[] {'='});
            Format = parts[2];
            Start = parts[0];
            End = parts[1];
        }

        public SerialNumberViewModel()
        {
        }

        public List<string> Formats
        {
            get { return _formats; }
        }

        public string Format
        {
            get { return _format; }
            set
            {
                if (_format != value)
                {
                    _format = value;
                    OnPropertyChanged(() => Format);
                    // The fields are cleared directly and then notified, since bounds entered for
                    // the old format may not fit the new one.
                    _start = "";
                    _end = "";
                    OnPropertyChanged(() => Start);
                    OnPropertyChanged(() => End);
                }
            }
        }

        public string Start
        {
            get { return _start; }
            set
            {
                if (_start != value)
                {
                    _start = value;
                    OnPropertyChanged(() => Start);
                }
            }
        }

        public string DisplayStart
        {
            get
            {
                if (_start == null)
                    return "";
                // Prefixes zeros up to three characters and writes the result back into _start, so
                // Start also returns the padded text afterwards, without a change notification.
                // For example, "7" becomes "007"; text of three or more characters is left
                // unchanged.
                if (_format == "000-999")
                {
                    if (_start.Length < 3)
                    {
                        for (int i = _start.Length; i < 3; i++)
                        {
                            _start = "0" + _start;
                        }
                    }
                }
                else if (_format == "0-999")
                {
                    int s = 0;
                    // Parsing drops leading zeros, so "007" shows as "7"; text that does not parse
                    // as an int is returned unchanged.
                    if (int.TryParse(_start, out s))
                    {
                        return s.ToString();
                    }
                }
                return _start;
            }
        }

        /// <summary>
        /// Applies the same padding and parsing rules as DisplayStart, here to _end, including
        /// writing the padded text back.
        /// </summary>
        public string DisplayEnd
        {
            get
            {
                if (_end == null)
                    return "";
                if (_format == "000-999")
                {
                    if (_end.Length < 3)
                    {
                        for (int i = _end.Length; i < 3; i++)
                        {
                            _end = "0" + _end;
                        }
                    }
                }
                else if (_format == "0-999")
                {
                    int s = 0;
                    if (int.TryParse(_end, out s))
                    {
                        return s.ToString();
                    }
                }
                return _end;
            }
        }

        public string End
        {
            get { return _end; }
            set
            {
                if (_end != value)
                {
                    _end = value;
                    OnPropertyChanged(() => End);
                }
            }
        }
    }
}
