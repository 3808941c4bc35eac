/*
 * Acts as a system module that tracks which graph is printable and shows print previews of graphs.
 * Initialize fetches the program, element repository and graphing system services and must come
 * before Run, which uses them. Run, and every later change of the repository's primary selected
 * element, set SelectedPrintableObject to that element if it is a Graph other than the global
 * graph options, and to null otherwise, raising PropertyChanged. PrintPreview checks the printer
 * settings and then opens a landscape preview dialog. Its pages are drawn from
 * SelectedPrintableObject, while the graph passed in supplies only the document name.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using TorteDex.SensorExplorer.Model;
using TorteDex.SensorExplorer.Model.Graphing;
using TorteDex.SensorExplorer.Model.Printing;
using TorteDex.SensorExplorer.Model.ProgramSystem;
using TorteDex.SensorExplorer.Model.SystemModule;
using TorteDex.SensorExplorer.Views.Graphing;

namespace TorteDex.SensorExplorer.Printing
{
    class PrintSystem : IPrintSystem, INotifyPropertyChanged, ISystemModule
    {
        public object SelectedPrintableObject
        {
            get { return _selectedPrintableObject; }            
            private set
            {
                _selectedPrintableObject = value;
                OnPropertyChanged("SelectedPrintableObject");
            }
        }

        private object _selectedPrintableObject;

        public event PropertyChangedEventHandler PropertyChanged;


        public void PrintPreview(object objectToPrint)
        {
            // Anything that is not a Graph, null included, throws before any printer is touched.
            if (!(objectToPrint is Graph))
                throw new ArgumentException();

            Graph graphToPrint = objectToPrint as Graph;

            using (PrintDocument printDocument = new PrintDocument())
            {
                // With no valid printer, the user sees the message that InvalidPrinterException
                // builds, and no dialog opens. The exception is created only for its text and is
                // never thrown.
                if (!printDocument.PrinterSettings.IsValid)
                {
                    _program.AlertUser(new InvalidPrinterException(printDocument.PrinterSettings).Message, "Printing Error");
                    return;
                }

                printDocument.PrintPage += GenerateGraphPrintPage;
                printDocument.DocumentName = graphToPrint.Name;
                printDocument.DefaultPageSettings.Landscape = true;

                PrintPreviewDialog previewDlg = new PrintPreviewDialog();
                previewDlg.Document = printDocument;
                // ShowDialog blocks until the preview closes, so the using block disposes the
                // document only after the preview is finished.
                previewDlg.ShowDialog();
                previewDlg.Dispose();
            }
        }

        private void GenerateGraphPrintPage(object sender, PrintPageEventArgs e)
        {
            System.Drawing.Graphics graphics = e.Graphics;
            // Drawing is limited to MarginBounds, the part of the page inside the margins.
            Rectangle bounds = e.MarginBounds;

            object printableObj = SelectedPrintableObject;

            // A NiSimpleGraphView is drawn directly, and a Graph is drawn through its UiView cast
            // to NiSimpleGraphView. Any other value, null included, throws NotSupportedException.
            if (printableObj is NiSimpleGraphView)
            {
                NiSimpleGraphView simpleGraph = (NiSimpleGraphView)printableObj;
                simpleGraph.Draw(graphics, bounds);
            }
            else if (printableObj is TorteDex.SensorExplorer.Model.Graphing.Graph)
            {
                NiSimpleGraphView simpleGraph = (printableObj as TorteDex.SensorExplorer.Model.Graphing.Graph).UiView as NiSimpleGraphView;
                simpleGraph.Draw(graphics, bounds);
            }
            else
            {
                throw new NotSupportedException();
            }
        }


        #region TorteDex.SystemModule.ISystemModule Members

        public void Initialize(ISeServiceProvider serviceBank)
        {
            _program = serviceBank.RetrieveService<IProgram>();
            _elementRepo = serviceBank.RetrieveService<IElementRepository>();
            _graphingSystem = serviceBank.RetrieveService<IGraphingSystem>();

            // The subscription keeps SelectedPrintableObject in step with the selection from here
            // on, and Run performs the first sync.
            _elementRepo.PrimarySelectedElementChanged += ElementRepoPrimarySelectedElementChanged;
        }

        IProgram _program;
        IElementRepository _elementRepo;
        IGraphingSystem _graphingSystem;


        public void Run()
        {
            SyncSelectedPrintableObject();
        }

        public void Stop()
        {            
        }

        public void Deinitialize()
        {            
        }

        /// <summary>
        /// ModuleSystem.GetAllAuxiliaryFeatures treats a null result as no features.
        /// </summary>
        public object[] GetAuxiliaryInterfaces()
        {
            return null;
        }

        private void ElementRepoPrimarySelectedElementChanged(object sender, SingleValueEventArgs<object> e)
        {
            SyncSelectedPrintableObject();
        }

        private void SyncSelectedPrintableObject()
        {
            // The GlobalGraphOptions object is never offered for printing, even when it is a
            // Graph.
            if ((_elementRepo.PrimarySelectedElement is Graph) && (_elementRepo.PrimarySelectedElement != _graphingSystem.GlobalGraphOptions)) {
                SelectedPrintableObject = _elementRepo.PrimarySelectedElement;
            } else {
                SelectedPrintableObject = null;
            }
        }

        #endregion

        private void OnPropertyChanged(string propertyName)
        {
            // Raising PropertyChanged with no subscribers does nothing.
            if (PropertyChanged != null) {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
