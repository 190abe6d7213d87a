/*
 * Keeps a read-only observable list of material definitions and adds or deletes materials.
 */
using System.Collections.ObjectModel;

namespace DRAVOLIA.ControlSystem.Core.Material {
    public interface IMaterialService {
        ReadOnlyObservableCollection<MaterialDefinition> Materials { get; }

        void AddMaterial(MaterialDefinition material);
        void DeleteMaterial(MaterialDefinition material);
    }
}
