/*
 * Radixes in which the register window can show a value.
 */
namespace CCSAdaptor
{
    public class RegisterWindowEnum
    {
        public enum DisplayRadix
        {
            HEX,
            TIHEX,
            DEC,
            OCT,
            BIN,
            FLOAT
        }
    }
}
