/*
 * A name and value string pair, set only by the constructor and exposed through read-only
 * properties.
 */
namespace RegisterWindow
{
    public class RegisterBitfieldEnum
    {
        public string Name
        {
            get {return _Name; }		
        }
        public string Value
        {
            get {return _Value; }		
        }

        private string _Name = "";
        private string _Value = "";

        public RegisterBitfieldEnum(string Name, string Value)
        {
            this._Name = Name;
            this._Value = Value;
        }
    }
}
