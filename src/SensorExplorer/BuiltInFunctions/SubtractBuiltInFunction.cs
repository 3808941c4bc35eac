/*
 * Implements the "Subtract" built-in function over exactly two input streams of the same type. The
 * output stream is created on the first AddInputDataStream call. For Attitude inputs it is a
 * double in degrees; otherwise it takes the input's own type, which must be double. ProcessNewData
 * keeps the latest value of each input across calls and emits a difference only once both are
 * present, then clears both buffers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TorteDex.ComponentModel;
using TorteDex.Maths.Kinematics;
using TorteDex.SensorExplorer.Model;

namespace TorteDex.SensorExplorer.BuiltInFunctions
{
    internal class SubtractBuiltInFunction : IBuiltInFunction
    {
        private readonly EnhancedObservableCollection<DataStream> _inputDataStreams = new EnhancedObservableCollection<DataStream>(true, false);
        private readonly EnhancedObservableCollection<DataStream> _outputDataStreams = new EnhancedObservableCollection<DataStream>(true, false);

        private readonly Control _view = new Control();

        /// <summary>
        /// Latest non-null value from each input, held until both are filled and a result is
        /// produced.
        /// </summary>
        private object _firstItemBuffer;
        private object _secondItemBuffer;

        public string Name
        {
            get
            {
                return "Subtract";
            }
        }

        public string Description
        {
            get { return "Subtracts the second DataStream from the first. Only DataStreams of type double or Attitude are supported. If Attitude types are used, then the resultant subtraction produces a single angle."; }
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

        #region Re-producible code
        public void ClearInputDataStreams()
        {
            _inputDataStreams.DelayNotificationsAndEnableModifying();

            _inputDataStreams.Clear();

            _inputDataStreams.PushNotificationsAndDisableModifying();

            _outputDataStreams.DelayNotificationsAndEnableModifying();
            _outputDataStreams.Clear();
            _outputDataStreams.PushNotificationsAndDisableModifying();
        }
        #endregion

        /// <summary>
        /// Checks run in this order: output creation on an empty list, the two-input limit,
        /// matching types, then the double-output check. Only after all of them is ds added.
        /// </summary>
        public void AddInputDataStream(DataStream ds)
        {
            if(_inputDataStreams.Count == 0)
            {
                _outputDataStreams.DelayNotificationsAndEnableModifying();

                // If Attitude type, then the output will be a double
                if (ds.Type == typeof(Attitude))
                {
                    _outputDataStreams.Add(new DataStream("subtraction", typeof(double), "degs", "n/a", 0));
                }
                else
                {
                    _outputDataStreams.Add(new DataStream("subtraction", ds.Type, ds.Units, "n/a", 0));
                }

                _outputDataStreams.PushNotificationsAndDisableModifying();
            }

            // A third input is rejected here; the first two pass this check.
            if(_inputDataStreams.Count == 2)
            {
                throw new NotSupportedException("Can only support two input DataStreams for this built-in function.");
            }

            if(_inputDataStreams.Count == 1 && ds.Type != _inputDataStreams.First().Type)
            {
                throw new NotSupportedException("Both input DataStreams must be of the same type.");
            }

            // Grab the output DataStream type.
            var ods = _outputDataStreams.First();
            // Double inputs give a double output. Any other non-Attitude first input gives a
            // non-double output and is rejected here.
            if(ods.Type != typeof(double))
            {
                throw new NotSupportedException();
            }

            _inputDataStreams.DelayNotificationsAndEnableModifying();
            _inputDataStreams.Add(ds);
            _inputDataStreams.PushNotificationsAndDisableModifying();
        }

        /// <summary>
        /// Example: {5.0, null} stores 5.0 and returns {null}. A later {null, 2.0} completes the
        /// pair and returns {3.0}, then clears both buffers, so the next result needs a new value
        /// from each input. A new value overwrites one not yet consumed.
        /// </summary>
        public object[] ProcessNewData(object[] newData)
        {
            // Add any new data that came in
            if(newData[0] != null)  _firstItemBuffer = newData[0];
            if(newData[1] != null) _secondItemBuffer = newData[1];

            // If either of our buffers are null then we don't enough data to compute the range.
            if(_secondItemBuffer == null || _firstItemBuffer == null)
            {
                return new object[1];
            }

            // Grad the type of data that was sent to us
            if(_firstItemBuffer.GetType() == typeof(double))
            {
                var difference = (double) _firstItemBuffer - (double) _secondItemBuffer;

                // Clear out our buffers
                _firstItemBuffer = null;
                _secondItemBuffer = null;

                return new object[] { difference };
            }
            else if (_firstItemBuffer.GetType() == typeof(Attitude))
            {
                // Both attitudes are converted to quaternions and subtracted with the library's
                // Subtract. The principal rotation angle of the result is returned in degrees.
                var quat = ((Attitude) _firstItemBuffer).AsQuat;
                var rhs = ((Attitude) _secondItemBuffer).AsQuat;

                var diffQuat = quat.Subtract(rhs);
                var diffQuatAtt = new Attitude(diffQuat);
                var angleDiff = diffQuatAtt.AsQuat.ComputePrincipleRotationAngleInDegs();

                // Clear out our buffers
                _firstItemBuffer = null;
                _secondItemBuffer = null;

                return new object[] { angleDiff };
            }
            else
            {
                throw new NotSupportedException();
            }
        }

      
    }
}
