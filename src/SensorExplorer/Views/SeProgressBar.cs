/*
 * A small window that shows a message and a busy bar while a long operation runs. The operation is
 * run on the calling (UI) thread, because what it loads is handed to the element repository and
 * the views that show it; the window is painted before it starts and closed when it ends, even when
 * it throws. AllowCancel decides whether the window offers its close box.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;

namespace TorteDex.SensorExplorer.Views
{
    internal class SeProgressBar : KryptonForm
    {
        private readonly KryptonLabel _message;

        public SeProgressBar()
        {
            Text = "Progress";
            ClientSize = new Size(360, 80);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;

            _message = new KryptonLabel { Location = new Point(12, 12) };
            var bar = new ProgressBar { Style = ProgressBarStyle.Marquee, Location = new Point(12, 40), Size = new Size(336, 20) };
            Controls.Add(_message);
            Controls.Add(bar);
        }

        public bool AllowCancel
        {
            get { return ControlBox; }
            set { ControlBox = value; }
        }

        public string ProgressMessage
        {
            get { return _message.Text; }
            set
            {
                _message.Text = value;
                Text = value;
            }
        }

        /// <summary>
        /// Shows the window, runs operation(argument) and closes the window.
        /// </summary>
        /// <param name="operation">The work to do.</param>
        /// <param name="argument">What the work is given.</param>
        /// <param name="workedOn">The object the work fills (a path, a file); kept for the caller's sake only.</param>
        public void StartOperationUpdater(Action<object> operation, object argument, object workedOn)
        {
            Show();
            Refresh();
            Application.DoEvents();
            try
            {
                operation(argument);
            }
            finally
            {
                Close();
            }
        }
    }
}
