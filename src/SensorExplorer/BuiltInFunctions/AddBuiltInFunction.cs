/*
 * Implements the "Add" built-in function. It accepts only double-typed input streams, creates a
 * single "addition" output stream when the first input arrives, and sums one value from each input
 * per update. Both stream collections are changed only between
 * DelayNotificationsAndEnableModifying and PushNotificationsAndDisableModifying calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TorteDex.ComponentModel;
using TorteDex.SensorExplorer.Model;
using TorteDex.SensorExplorer.Views.CreateDataStream.BuiltInFunctions;

namespace TorteDex.SensorExplorer.BuiltInFunctions
{
    internal class AddBuiltInFunction : IBuiltInFunction
    {
        private readonly EnhancedObservableCollection<DataStream> _inputDataStreams = new EnhancedObservableCollection<DataStream>(true, false);
        private readonly EnhancedObservableCollection<DataStream> _outputDataStreams = new EnhancedObservableCollection<DataStream>(true, false);

        private readonly AddBuiltInFunctionView _view = new AddBuiltInFunctionView();

        public string Name
        {
            get
            {
                return "Add";
            }
        }

        public string Description
        {
            get { return "Creates a new DataStream that adds the values of the input DataStreams."; }
        }

        public Control DetailsView
        {
            get
            {
                return _view;
            }
        }

        public ICollection<DataStream> InputDataStreams
        {
            get { return _inputDataStreams; }
        }

        public IObservableCollection<DataStream> OutputDataStreams
        {
            get { return _outputDataStreams; }
        }

        public AddBuiltInFunction()
        {           
            _inputDataStreams.CollectionChanged += InputDataStreamsCollectionChanged;
        }

        /// <summary>
        /// Clears the inputs first and then the output stream, so the next AddInputDataStream sees
        /// zero inputs and builds a fresh output.
        /// </summary>
        public void ClearInputDataStreams()
        {
            _inputDataStreams.DelayNotificationsAndEnableModifying();

            _inputDataStreams.Clear();

            _inputDataStreams.PushNotificationsAndDisableModifying();

            _outputDataStreams.DelayNotificationsAndEnableModifying();
            _outputDataStreams.Clear();
            _outputDataStreams.PushNotificationsAndDisableModifying();
        }

        /// <summary>
        /// The output copies the first input's units; later inputs are not checked against them.
        /// </summary>
        public void AddInputDataStream(DataStream ds)
        {
            if (ds.Type != typeof(double))
                throw new NotSupportedException("Only data types of double are allowed.");

            // If this is the first addition then go ahead and create the output data stream.
            if (_inputDataStreams.Count == 0)
            {
                _outputDataStreams.DelayNotificationsAndEnableModifying();

                _outputDataStreams.Add(new DataStream("addition", ds.Type, ds.Units, "n/a", 0));

                _outputDataStreams.PushNotificationsAndDisableModifying();
            }    

            _inputDataStreams.DelayNotificationsAndEnableModifying();
            _inputDataStreams.Add(ds);
            _inputDataStreams.PushNotificationsAndDisableModifying();
        }

        private void InputDataStreamsCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// newData holds one value per input stream, in input order. For {1.5, 2.0, 0.5} the result
        /// is {4.0}. If any entry is null, the result is a one-element array holding null, meaning
        /// no output for this update.
        /// </summary>
        public object[] ProcessNewData(object[] newData)
        {
            // An input without a new value this time leaves nothing to add.
            if (newData.Contains(null))
                return new object[1];

            // Cast<double> unboxes each entry, so an entry that is not a boxed double throws
            // InvalidCastException.
            var sum = newData.Cast<double>().Sum();

            return new object[] { sum };
        }
    }
}
