/*
 * Provides one shared GraphingSystemHelper. The constructor is private, and GetInstance creates
 * the instance on its first call and returns that same object on every later call; the class has
 * no other members.
 */
using System.Windows.Forms;
using NationalInstruments.UI;
using TorteDex.Maths.Kinematics;
using TorteDex.Maths.LinearAlgebra;
using TorteDex.SensorExplorer.Model;
using TorteDex.SensorExplorer.Model.Data;
using TorteDex.SensorExplorer.Model.Graphing;
using TorteDex.SensorExplorer.Model.Windowing;
using TorteDex.SensorExplorer.Views;
using TorteDex.SensorExplorer.Views.ItemProperty.UiProperties;

namespace TorteDex.SensorExplorer.Graphing
{
    class GraphingSystemHelper
    {
        #region Private Members
        /// <summary>
        /// Null until the first GetInstance call.
        /// </summary>
        private static GraphingSystemHelper _instance;
        #endregion

        #region Constructors
        private GraphingSystemHelper()
        {

        }
        #endregion

        #region Public Interface
        public static GraphingSystemHelper GetInstance()
        {
            if (_instance == null)
                _instance = new GraphingSystemHelper();
            return _instance;
        }
        #endregion
    }
}
