/*
 * Exposes the material service's list through a collection view and passes add and delete requests
 * straight to the service.
 */
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows.Data;
using DRAVOLIA.ControlSystem.Core.Material;

namespace DRAVOLIA.ControlSystem.GUI.View.Material
{
    [Export]
    public class MaterialsViewModel
    {
        private readonly IMaterialService materialService;

        public ICollectionView Materials { get; }

        [ImportingConstructor]
        public MaterialsViewModel(IMaterialService materialService)
        {
            this.materialService = materialService;
            // The view wraps the service's own list, and its CurrentItem is what the view reads to
            // pick the material to delete.
            Materials = new ListCollectionView(materialService.Materials);
        }

        public void DeleteMaterial(MaterialDefinition matDef)
        {
            materialService.DeleteMaterial(matDef);
        }

        public void AddEmptyMaterial()
        {
            // New materials start with a fixed name and a machinability of 80.
            materialService.AddMaterial(new MaterialDefinition {Name = "Material", Machinability = 80});
        }
    }
}
