/*
 * Shows a UserMessage through one method.
 */
namespace DRAVOLIA.ControlSystem.Core.Messaging {
    public interface IMessaging {
        void ShowMessage(UserMessage message);
    }
}
