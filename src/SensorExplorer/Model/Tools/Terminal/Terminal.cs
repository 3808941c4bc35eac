using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace TorteDex.SensorExplorer.Model.Tools.Terminal
{
    /// <summary>A command the user saved for the terminal: a name and the text it sends.</summary>
    public class CustomCommand
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string CommandToSend { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }

    public interface ICustomTerminalCommands
    {
        CustomCommand[] GetCustomCommands();
        void AddCustomCommand(CustomCommand newCommand);
        void UpdateCustomCommand(CustomCommand updatedCommand);
        void DeleteCustomCommand(CustomCommand commandToDelete);
        void MoveCustomCommandUpInList(CustomCommand commandToMoveUp);
        void MoveCustomCommandDownInList(CustomCommand commandToMoveDown);
    }

    /// <summary>
    /// Turns the bytes sent to and received from a device into the terminal's text.
    /// </summary>
    public static class TerminalSystem
    {
        /// <summary>A block of bytes sent to (IsReceived false) or received from a device.</summary>
        public class SentReceiveData
        {
            public SentReceiveData(DateTime timeStamp, byte[] data, bool isReceived)
            {
                TimeStamp = timeStamp;
                Data = data;
                IsReceived = isReceived;
            }

            public DateTime TimeStamp { get; private set; }
            public byte[] Data { get; private set; }
            public bool IsReceived { get; private set; }
        }

        /// <summary>
        /// One line per sent or received line of text, marked "&gt;&gt;" (sent) or "&lt;&lt;"
        /// (received); bytes that are not printable ASCII show as &lt;XX&gt; in hex.
        /// </summary>
        /// <param name="lineFilter">When not null, only lines holding this text are kept.</param>
        /// <param name="lastWasReceived">Whether the last block was received; null for an empty log.</param>
        /// <param name="showTimeStamps">Starts each line with the time of its block.</param>
        /// <param name="containsBinary">Whether any byte was shown in hex.</param>
        public static string ConvertToTerminalDisplay(SentReceiveData[] log, string lineFilter, out bool? lastWasReceived, bool showTimeStamps, out bool containsBinary)
        {
            lastWasReceived = null;
            containsBinary = false;
            var lines = new List<string>();
            foreach (var block in log)
            {
                var text = new StringBuilder();
                foreach (byte b in block.Data)
                {
                    if (b == '\r' || b == '\n')
                    {
                        AddLine(lines, block, text, showTimeStamps);
                        continue;
                    }
                    if (b >= 32 && b < 127)
                        text.Append((char)b);
                    else
                    {
                        text.AppendFormat("<{0:X2}>", b);
                        containsBinary = true;
                    }
                }
                AddLine(lines, block, text, showTimeStamps);
                lastWasReceived = block.IsReceived;
            }
            return string.Join(Environment.NewLine, lines.Where(l => lineFilter == null || l.Contains(lineFilter)));
        }

        private static void AddLine(List<string> lines, SentReceiveData block, StringBuilder text, bool showTimeStamps)
        {
            if (text.Length == 0)
                return;
            var prefix = (showTimeStamps ? block.TimeStamp.ToString("HH:mm:ss.fff ") : "") + (block.IsReceived ? "<< " : ">> ");
            lines.Add(prefix + text);
            text.Clear();
        }
    }
}
