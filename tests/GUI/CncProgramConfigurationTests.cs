/*
 * Loads a two-line CNC program from a temporary folder, edits its basic configuration through
 * BasicCncConfigurationViewModel and checks what Save writes. The material is added through the
 * shared core container, while the view model is composed from GUI parts. For named cut qualities
 * the speed must match ICncSpeedCalculator; for the user quality it must stay as typed. A second
 * load of the file shows what Config.Save persisted.
 */
using System;
using System.IO;
using System.Linq;
using DRAVOLIA.ControlSystem.Core.Cnc;
using DRAVOLIA.ControlSystem.Core.Machine;
using DRAVOLIA.ControlSystem.Core.Material;
using DRAVOLIA.ControlSystem.GUI.View.Cnc.Configuration;
using DRAVOLIA.Tests.Core;
using Xunit;

namespace DRAVOLIA.Tests.GUI
{
    public class CncProgramConfigurationTests
    {
        [Fact]
        public void CutQualityOrUserSpeedIsSavedIntoTheProgramsConfFile()
        {
            var directory = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "DRAVOLIA.Tests." + Guid.NewGuid()));
            var path = Path.Combine(directory.FullName, "plate.cnc");
            File.WriteAllText(path, "N1 G00 X0 Y0\nN2 G01 X100 Y0\n");
            var loader = CoreContainer.Container.GetExportedValue<ICncLoader>();
            // The program is loaded again further down from the same path, which shows what was
            // written to disk.
            var program = loader.LoadCncProgram(path, "Cnc886");
            var materialName = "Plate " + Guid.NewGuid();
            CoreContainer.Container.GetExportedValue<IMaterialService>().AddMaterial(new MaterialDefinition { Name = materialName, Machinability = 42 });
            var viewModel = GuiParts.Compose(typeof(BasicCncConfigurationViewModel)).GetExportedValue<BasicCncConfigurationViewModel>();

            viewModel.Load(program);
            viewModel.Material = materialName;
            viewModel.Thickness = 2;
            viewModel.CutQuality = "Q1";
            viewModel.Save();
            // The view model's Save fills program.Config, and Config.Save writes it to the file
            // that the second load reads back.
            program.Config.Save();

            var saved = loader.LoadCncProgram(path, "Cnc886").Config;
            var calculator = CoreContainer.Container.GetExportedValue<ICncSpeedCalculator>();
            Assert.Equal(materialName, saved.BasicConfiguration.Material);
            Assert.Equal(42, saved.BasicConfiguration.Machinability);
            Assert.Equal("Q1", saved.BasicConfiguration.CutQuality);
            // The speed saved for Q1 must equal the calculator's result for the saved
            // configuration with argument 1, to six decimal places.
            Assert.Equal(calculator.Calculate(saved, 1).MillimetersPerMinutes, saved.BasicConfiguration.Speed.MillimetersPerMinutes, 6);

            // The choppiest quality cuts fastest; the user's quality keeps the speed as typed.
            viewModel.CutQuality = "Q5";
            viewModel.Save();
            // Q5 is checked against the calculator with argument 0 and must give a higher speed
            // than Q1.
            Assert.Equal(calculator.Calculate(program.Config, 0).MillimetersPerMinutes, viewModel.Speed, 6);
            Assert.True(viewModel.Speed > saved.BasicConfiguration.Speed.MillimetersPerMinutes);
            viewModel.CutQuality = BasicCncConfigurationViewModel.USER_CUT_QUALITY;
            // With USER_CUT_QUALITY the typed 1234 mm/min must be stored as it is.
            viewModel.Speed = 1234;
            viewModel.Save();
            Assert.Equal(1234, program.Config.BasicConfiguration.Speed.MillimetersPerMinutes, 6);

            // Opening the view clears and restores the material: the stored machinability stays.
            viewModel.Machinability = 30;
            viewModel.Save();
            // Clearing and reselecting the same material must keep the stored 30 rather than
            // reload the material's 42, while choosing a different material takes that material's
            // machinability.
            viewModel.Material = null;
            viewModel.Material = materialName;
            Assert.Equal(30, viewModel.Machinability);
            var other = viewModel.Materials.First(m => m.Name != materialName);
            viewModel.Material = other.Name;
            Assert.Equal(other.Machinability, viewModel.Machinability);
        }
    }
}
