// The shared JSON menu: its definition (room variable "jsonMenu") and whether it is shown.
using Sfs2X.Entities.Data;

namespace JsonUI
{
    public static class Menu
    {
        public static ISFSObject menuSFSO;
        public static bool menuEnabled;
    }
}
