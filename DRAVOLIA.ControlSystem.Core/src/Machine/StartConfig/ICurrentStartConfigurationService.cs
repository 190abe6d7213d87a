/*
 * Gets or sets the StartConfiguration that is currently selected.
 */
namespace DRAVOLIA.ControlSystem.Core.Machine.StartConfig {
    public interface ICurrentStartConfigurationService {
        StartConfiguration Current { get; set; }
    }
}
