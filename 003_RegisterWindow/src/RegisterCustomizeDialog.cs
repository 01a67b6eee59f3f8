using System.Collections;

namespace RegisterWindow
{
    public class RegisterCustomizeDialog
    {
        /// <summary>
        /// A user-defined group as the customize dialog hands it back: its name, the name it had
        /// before a rename, and its register ids in order.
        /// </summary>
        public class RegisterGroup
        {
            private string _GroupName;
            private string _OldGroupName;
            private ArrayList _RegisterNameAr = new ArrayList();

            public RegisterGroup(string GroupName)
            {
                _GroupName = GroupName;
                _OldGroupName = GroupName;
            }

            /// <summary>
            /// Setting a new name keeps OldGroupName, so Renamed tells whether it changed.
            /// </summary>
            public string GroupName
            {
                get { return _GroupName; }
                set { _GroupName = value; }
            }

            public string OldGroupName
            {
                get { return _OldGroupName; }
            }

            public bool Renamed
            {
                get { return _GroupName != _OldGroupName; }
            }

            public ArrayList RegisterNameAr
            {
                get { return _RegisterNameAr; }
            }
        }
    }
}
