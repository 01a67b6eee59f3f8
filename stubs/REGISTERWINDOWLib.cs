// Stand-in for the interop of the register window's ActiveX control (the host side, not
// rebuilt): the target ids that the control reports, which its caller sets here.
namespace REGISTERWINDOWLib
{
    public enum TARGET_TYPE
    {
        TARGET_TYPE_EMU = 0,
        TARGET_TYPE_SIM = 1,
        TARGET_TYPE_DSK = 2
    }

    public interface _DRegisterWindow
    {
        int TargetType { get; }
        int TargetFamilyId { get; }
        int TargetSubFamilyId { get; }
        int TargetRev { get; }
    }

    public class RegisterWindowControl : _DRegisterWindow
    {
        private int _TargetType;
        private int _TargetFamilyId;
        private int _TargetSubFamilyId;
        private int _TargetRev;

        public RegisterWindowControl(TARGET_TYPE TargetType, int TargetFamilyId, int TargetSubFamilyId, int TargetRev)
        {
            _TargetType = (int)TargetType;
            _TargetFamilyId = TargetFamilyId;
            _TargetSubFamilyId = TargetSubFamilyId;
            _TargetRev = TargetRev;
        }

        public int TargetType { get { return _TargetType; } }
        public int TargetFamilyId { get { return _TargetFamilyId; } }
        public int TargetSubFamilyId { get { return _TargetSubFamilyId; } }
        public int TargetRev { get { return _TargetRev; } }
    }
}
