/*
 * Stores a material's name and machinability; each setter goes through the base SetProperty
 * instead of assigning its field directly, so the Entity base sees every change.
 */
using DRAVOLIA.ControlSystem.Core.Database;

namespace DRAVOLIA.ControlSystem.Core.Material
{
    public class MaterialDefinition : Entity
    {
        private string name;
        private double machinability;

        public  string Name
        {
            get
            {
                return name;
            }

            set
            {
                SetProperty(ref name, value);
            }
        }

        public double Machinability
        {
            get
            {
                return machinability;
            }

            set
            {
                SetProperty(ref machinability, value);
            }
        }
    }
}
