/*
 * Enum of three status values: OK, NOTFOUND and FAIL.
 */
namespace Omronhostlink
{
    using System.Windows.Forms;

    public enum LicenseCode
    {
        OK,
        NOTFOUND,
        FAIL
    }
}
