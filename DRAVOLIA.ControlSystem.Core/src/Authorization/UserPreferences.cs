using DRAVOLIA.ControlSystem.Core.Database;

namespace DRAVOLIA.ControlSystem.Core.Authorization
{
    /// <summary> Preferences of a <see cref="User"/>. </summary>
    public class UserPreferences : Entity
    {
        /// <summary>
        /// Null means no preference has been chosen.
        /// </summary>
        public string PrefferedLanguage { get; set; } = null;
    }
}
