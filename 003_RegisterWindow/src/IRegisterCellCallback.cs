using System.Collections;

namespace RegisterWindow
{
    /// <summary>
    /// Handed in by the register window's host: which registers its grid shows, and which of them
    /// need reading again.
    /// </summary>
    public interface IRegisterCellCallback
    {
        ArrayList getVisibleRegisters();
        bool isRegisterUpdateRequired(string RegisterID);
        void setRegisterDirty(string RegisterID, bool Dirty);
    }
}
