/*
 * Describes one piece of printable text: the string, a field width, an integer alignment,
 * multiline, name, underline and empty-line settings. Each property keeps a private backing field
 * and calls the BaseModel's OnPropertyChanged on every set. TextPrinting builds these for header
 * and footer text lines, using alignment 0 for left, 1 for centre and 2 for right text.
 */
namespace BelneRa.Helper
{
    public class SingleText : Models.BaseModel
    {
        private string _text;
        private int _length;
        private int _alignment;
        private bool _multiline;
        private string _name;
        private int _underline;
        private int _isemptyLine;

        /// <summary>
        /// Each setter stores the value first and then calls OnPropertyChanged with its own name as
        /// a string literal, so renaming a property means editing that literal too.
        /// </summary>
        public string text
        {
            set
            {
                _text = value;
                OnPropertyChanged("text");
            }
            get
            {
                return _text;
            }
        }
        public int length
        {
            set
            {
                _length = value;
                OnPropertyChanged("length");
            }
            get 
            { 
                return _length; 
            }
        }
        public int alignment
        {
            get
            {
                return _alignment;
            }
            set
            {
                _alignment = value;
                OnPropertyChanged("alignment");
            }   
        }
        public bool multiline
        {
            get
            {
                return _multiline;
            }
            set
            {
                _multiline = value;
                OnPropertyChanged("multiline");
            }
        }
        public string name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
                OnPropertyChanged("name");
            }
        }
        public int underline
        {
            get
            {
                return _underline;
            }
            set
            {
                _underline = value;
                OnPropertyChanged("underline");
            }
        }
        public int isemptyLine
        {
            get
            {
                return _isemptyLine;
            }
            set
            {
                _isemptyLine = value;
                OnPropertyChanged("isemptyLine");
            }
        }

        /// <summary>
        /// Leaves text null and every number at 0. TextPrinting uses this constructor with object
        /// initializers, so length is whatever the caller sets and is not taken from the text.
        /// </summary>
        public SingleText()
        {
        }

        /// <summary>
        /// Every argument goes through the public setters, so each one raises its own change call.
        /// </summary>
        public SingleText(string Text, int Length = 0, int Alignment = 0, bool Multiline = false, string Name = "",int Underline=0, int IsEmptyLine=0)
        {
            text = Text;
            // A Length of 0 means "use the text's own length": ("Total") gives 5, ("Total", 10)
            // gives 10. Text must be non-null in that case, because its Length is read.
            length = Length == 0 ? text.Length : Length;
            alignment = Alignment;
            multiline = Multiline;
            name = Name;
            underline = Underline;
            isemptyLine = IsEmptyLine;
        }
    }
}
