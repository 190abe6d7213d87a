/*
 * Supplies the built-in materials used to seed an empty material store. Each call builds a fresh
 * list of new MaterialDefinition objects, so no two callers share instances.
 */
using System.Collections.Generic;

namespace DRAVOLIA.ControlSystem.Core.Material
{
    public class BasicMaterialDatabase
    {
        /// <summary>
        /// Returns 22 entries with distinct names; the list is sorted neither by name nor by
        /// Machinability.
        /// </summary>
        public static ICollection<MaterialDefinition> GetBasicMaterials()
        {
            // Some Machinability values repeat, as Glass and Marble both have 400, so the value
            // alone doesn't identify a material; the values span 32 for Wolfram to 879 for
            // Graphite.
            return new List<MaterialDefinition>() {
                  new MaterialDefinition()
                      { Name = "Wood", Machinability = 800 },
                  new MaterialDefinition()
                      {Name = "Stainless Steel", Machinability = 80 },
                  new MaterialDefinition()
                      {Name = "Graphite", Machinability = 879 },
                  new MaterialDefinition()
                      {Name = "Plexiglas", Machinability = 690 },
                  new MaterialDefinition()
                      {Name = "Glass", Machinability = 400 },
                  new MaterialDefinition()
                      {Name = "Nylon", Machinability = 538 },
                  new MaterialDefinition()
                      {Name = "Lead", Machinability = 300 },
                  new MaterialDefinition()
                      {Name = "Granite", Machinability = 380 },
                  new MaterialDefinition()
                      {Name = "Aluminium", Machinability = 220 },
                  new MaterialDefinition()
                      {Name = "Brass", Machinability = 114 },
                  new MaterialDefinition()
                      {Name = "Zinc", Machinability = 136 },
                  new MaterialDefinition()
                      { Name = "Titan", Machinability = 115 },
                  new MaterialDefinition()
                      {Name = "Copper", Machinability = 110 },
                  new MaterialDefinition()
                      {Name = "Acrylic", Machinability = 590 },
                  new MaterialDefinition()
                      {Name = "Hardox400", Machinability = 70 },
                  new MaterialDefinition()
                      {Name = "Hardox500", Machinability = 65 },
                  new MaterialDefinition()
                      {Name = "Hardox600", Machinability = 60 },
                  new MaterialDefinition()
                      {Name = "Marble", Machinability = 400 },
                  new MaterialDefinition()
                      {Name ="Pemaglas", Machinability = 550 },
                  new MaterialDefinition()
                      {Name = "Steel", Machinability = 82 },
                  new MaterialDefinition()
                      {Name = "Wolfram", Machinability = 32 },
                  new MaterialDefinition()
                      {Name = "White Marble", Machinability = 535 }
            };
        }
    }
}
