/*
 * Names for common chain elements that follow a subject, as in the Module.Create definition built
 * by CorePermissions.
 */
namespace DRAVOLIA.ControlSystem.Core.Authorization
{
    public sealed class BasicPermissions
    {
        public const string PERM_SET_AVAILABILITY   = "SetAvailability";
        public const string PERM_CREATE             = "Create";
        public const string PERM_UPDATE             = "Update";
        public const string PERM_DELETE             = "Delete";
        public const string PERM_READ               = "Read";
    }
}
