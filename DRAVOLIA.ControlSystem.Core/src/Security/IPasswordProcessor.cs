/*
 * Turns a password into its stored form and verifies an entered password against a stored one.
 */
namespace DRAVOLIA.ControlSystem.Core.Security {
    public interface IPasswordProcessor {
        string GeneratePassword(string password);
        bool Verify(string savedPassword, string enteredPassword);
    }
}
