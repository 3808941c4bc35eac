/*
 * Tests derived data streams: a Vector Magnitude function built through the create dialog of the
 * running program, the removal of a built-in function from the data system, and the input and
 * output rules of the Add and Subtract functions. The first two tests start the whole program
 * through Explorer and reach its data system by field name. The last three use the functions on
 * their own, with no program running.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using TorteDex.Maths.Kinematics;
using TorteDex.Maths.LinearAlgebra;
using TorteDex.SensorExplorer.BuiltInFunctions;
using TorteDex.SensorExplorer.Controllers.DataLogger;
using TorteDex.SensorExplorer.Data;
using TorteDex.SensorExplorer.Model;
using TorteDex.SensorExplorer.Views.CreateDataStream;
using Xunit;

namespace TorteDex.SensorExplorer.Tests
{
    public class DerivedStreamTests
    {
        [Fact]
        public void AVectorMagnitudeStreamMadeFromTheMenuGivesTheMagnitudeOfItsInput()
        {
            // Explorer starts the program on this thread and closes its main workspace on Dispose,
            // so the dialog and streams made here go with it.
            using (var se = new Explorer())
            {
                var dataSystem = se.Get<DataSystem>("_dataSystem");
                var acceleration = new DataStream("Acceleration", typeof(Vector3), "m/s^2", "Test");
                // The stream is registered before the dialog opens so that it can be checked there
                // as "Test - Acceleration", its source followed by its name.
                dataSystem.RegisterDataStreams(new[] { acceleration });

                se.Menu("Create Derived Data Stream...");
                var view = Explorer.Controls<CreateDataStreamView>().Single();
                // A CheckedListBox is also a ListBox, so the predicate is needed for Single to
                // pick the function list and not the input list.
                Explorer.Inside<ListBox>(view, l => !(l is CheckedListBox)).SelectedItem = "Vector Magnitude";
                var inputs = Explorer.Inside<CheckedListBox>(view);
                inputs.SetItemChecked(inputs.Items.IndexOf("Test - Acceleration"), true);
                RecordingTests.Click(view, "Create");
                // The created stream is found by its name, which has no space although the list
                // entry has one.
                var magnitude = dataSystem.DataStreams.Single(d => d.Name == "VectorMagnitude");
                object output = null;
                dataSystem.AddDataStreamListener((DataStreamListener)((id, values) => output = values[0]), this, new[] { magnitude });
                // For the input (3, 4, 12), sqrt(9 + 16 + 144) = sqrt(169) = 13; the output also
                // keeps the input's units.
                dataSystem.ReceiveDataStreamData(new[] { acceleration }, new object[] { new Vector3(3, 4, 12) });

                Assert.Equal("m/s^2", magnitude.Units);
                Assert.Equal(13.0, output);
            }
        }

        [Fact]
        public void ARemovedDerivedStreamLeavesTheDataStreams()
        {
            using (var se = new Explorer())
            {
                var dataSystem = se.Get<DataSystem>("_dataSystem");
                var add = new AddBuiltInFunction();
                add.AddInputDataStream(new DataStream("Temperature", typeof(double), "C", "Test"));
                dataSystem.AddBuiltInFunction(add);

                dataSystem.RemoveBuiltInFunction(add);

                // Passes only if removing the function also takes its output stream out of the
                // data system's list.
                Assert.DoesNotContain(add.OutputDataStreams[0], dataSystem.DataStreams);
            }
        }

        [Fact]
        public void SubtractAndAddRefuseInputsTheyCannotCompute()
        {
            var subtract = new SubtractBuiltInFunction();
            // With an Attitude input in place, Subtract refuses a double input, and a new Add
            // refuses a Vector3 input; both refusals are NotSupportedException.
            subtract.AddInputDataStream(new DataStream("Attitude", typeof(Attitude), "n/a", "Test"));

            Assert.Throws<NotSupportedException>(() => subtract.AddInputDataStream(new DataStream("Temperature", typeof(double), "C", "Test")));
            Assert.Throws<NotSupportedException>(() => new AddBuiltInFunction().AddInputDataStream(new DataStream("Acceleration", typeof(Vector3), "m/s^2", "Test")));
        }

        [Fact]
        public void AFunctionGivenOtherInputsHasOneOutput()
        {
            var add = new AddBuiltInFunction();
            add.AddInputDataStream(new DataStream("Temperature", typeof(double), "C", "Test"));

            // Clearing and adding again leaves a single output, whose units follow the new input
            // (kPa, not C).
            add.ClearInputDataStreams();
            add.AddInputDataStream(new DataStream("Pressure", typeof(double), "kPa", "Test"));

            Assert.Equal("kPa", add.OutputDataStreams.Single().Units);
        }

        [Fact]
        public void AddWithoutANewValueOfEachInputGivesNoSum()
        {
            // Two inputs with a new value only in the first give one null output instead of a sum.
            Assert.Equal(new object[] { null }, new AddBuiltInFunction().ProcessNewData(new object[] { 1.0, null }));
        }
    }
}
