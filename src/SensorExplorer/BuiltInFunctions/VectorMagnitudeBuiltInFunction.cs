/*
 * Implements the "Vector Magnitude" built-in function. Inputs must be of type Vector or a subclass
 * of it. The first input creates a double output that carries its units, and later inputs must
 * share those units. Each update returns the magnitude of the first value in the incoming array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TorteDex.ComponentModel;
using TorteDex.Maths.LinearAlgebra;
using TorteDex.SensorExplorer.Model;

namespace TorteDex.SensorExplorer.BuiltInFunctions
{
    internal class VectorMagnitudeBuiltInFunction : IBuiltInFunction
    {
        private readonly EnhancedObservableCollection<DataStream> _inputDataStreams = new EnhancedObservableCollection<DataStream>(true, false);
        private readonly EnhancedObservableCollection<DataStream> _outputDataStreams = new EnhancedObservableCollection<DataStream>(true, false);

        private readonly Control _view = new Control();

        public string Name
        {
            get
            {
                return "Vector Magnitude";
            }
        }

        public string Description
        {
            get { return "Computes the vector magnitude of the provided scalar components of the Input DataStreams. The input DataStream must have a base type of Vector."; }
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
        /// Walks up the BaseType chain from the given type. A class derived directly from Vector
        /// returns true on the first step up; double goes to ValueType, then object, and returns
        /// false.
        /// </summary>
        private static bool HasBaseTypeOfVector(Type type)
        {
            if (type == typeof(Vector))
            {
                return true;
            }

            // Stops at object, the top of every class chain.
            while (true)
            {
                type = type.BaseType;
                if(type == typeof(Vector))
                {
                    return true;
                }
                if (type == typeof(object))
                {
                    break;
                }
            }

            return false;
        }

        /// <summary>
        /// A rejected type or a units mismatch throws before the stream is added, so the input list
        /// holds only accepted streams.
        /// </summary>
        public void AddInputDataStream(DataStream ds)
        {
            // Ensure that the DataStream has a base type of Vector
            if(!HasBaseTypeOfVector(ds.Type))
            {
                throw new NotSupportedException("Only data types of TorteDex.Maths.LinearAlgebra.Vector are allowed.");
            }

            if(_inputDataStreams.Count == 0)
            {
                _outputDataStreams.DelayNotificationsAndEnableModifying();

                // The output is named VectorMagnitude and typed double, whatever the vector
                // subclass.
                _outputDataStreams.Add(new DataStream("VectorMagnitude", typeof(double), ds.Units, "n/a", 0));

                _outputDataStreams.PushNotificationsAndDisableModifying();
            }

            var firstOutputDs = _outputDataStreams.First();
            // Requires exact equality with the output's units, which were taken from the first
            // input.
            if(ds.Units != firstOutputDs.Units)
            {
                throw new InvalidOperationException("Units are not the same.");
            }

            _inputDataStreams.DelayNotificationsAndEnableModifying();
            _inputDataStreams.Add(ds);
            _inputDataStreams.PushNotificationsAndDisableModifying();
        }


        /// <summary>
        /// Only newData[0] is read. It is cast with as Vector, and its ComputeMagnitude result
        /// becomes the single output value.
        /// </summary>
        public object[] ProcessNewData(object[] newData)
        {
            var inputVector = newData[0] as Vector;
            return new object[] { inputVector.ComputeMagnitude() };
        }
    }
}
