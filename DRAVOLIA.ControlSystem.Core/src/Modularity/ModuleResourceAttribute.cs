/*
 * Attribute carrying a resource location string, set by the constructor and still writable
 * afterwards.
 */
using System;

namespace DRAVOLIA.ControlSystem.Core.Modularity
{
    public class ModuleResourceAttribute : Attribute
    {
        public string ResourceLocation { get; set; }

        public ModuleResourceAttribute(string resourceLocation)
        {
            this.ResourceLocation = resourceLocation;
        }
    }
}
