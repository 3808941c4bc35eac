/*
 * Drives the serial side of programming. LoadRecordStrings turns the file into a list of checked
 * record strings with the ':' removed. ProgramRecords opens the port, looks for the bootloader
 * banner and, if none comes, sends a switch command at the firmware rate and looks again. It then
 * sends each record inside a "$VNBLD,...*CRC" frame and passes every reply line to ParseCommand,
 * which returns the device's error code. Failures are counted in three separate tallies that
 * decide whether a record is resent or the run is stopped, and a VNRST frame is sent at the end
 * whenever a banner was found.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Threading;
using System.Text.RegularExpressions;
using System.IO;

namespace BootloaderProgrammer
{
    class Bootloader
    {
        /// <summary>
        /// print takes a message and a level (0 is status, 1 is alert) and progress takes a
        /// percentage. The method reports through these callbacks and never throws for open, write
        /// or read failures.
        /// </summary>
        static public void ProgramRecords(string port, int bootloaderBaud, int firmwareBaud, List<string> records, Printer print, Progress progress)
        {
            SerialPort serial = new SerialPort(port, bootloaderBaud);

            /* Set progress bar to 0% */
            progress(0.0f);

            try
            {
                serial.Open();
                print("Opened " + port, 0);
            }
            catch
            {
                print("Unable to open port " + port, 1);
                return;
            }

            // Every ReadLine gives up after 250 ms; the read loops further down depend on this
            // timeout to end.
            serial.ReadTimeout = 250;
            int timeoutCount = 0;
            int errorCount = 0;
            int commFailureCount = 0;
            // The three counters run for the whole session and are never reset, so the eleventh
            // timeout, device error or bad reply in total stops the run, no matter which records
            // they came from.
            int timeoutCountLimit = 10;
            int errorCountLimit = 10;
            int commFailureCountLimit = 10;

            string str = "";
            byte bl_major = 0;
            byte bl_minor = 0;
            byte bl_patch = 0;
            byte bl_revision = 0;
            bool foundBootloader = false;

            // Try to enter bootloader at bootloader baud...
            // Writing spaces at bootloaderBaud is the first attempt to enter the bootloader. Only
            // one line is read afterwards, so the banner must be the first line that arrives
            // within 250 ms.
            try
            {
                serial.BaudRate = bootloaderBaud;
                serial.Write("                ");
            }
            catch
            {
                print("Exception encountered on serial write...aborting", 1);
                serial.Close();
                return;
            }

            try
            {
                str = serial.ReadLine().Trim();

                // The dots in the pattern are not escaped, so any character may separate the four
                // version numbers; each number is parsed into a byte.
                Match m = Regex.Match(str, @"^TorteDex Bootloader v.(\d+).(\d+).(\d+).(\d+)");
                if (m.Success)
                {
                    bl_major = byte.Parse(m.Groups[1].Value);
                    bl_minor = byte.Parse(m.Groups[2].Value);
                    bl_patch = byte.Parse(m.Groups[3].Value);
                    bl_revision = byte.Parse(m.Groups[4].Value);
                    foundBootloader = true;

                    print(String.Format("Found bootloader version {0}.{1}.{2}.{3}", bl_major, bl_minor, bl_patch, bl_revision), 0);
                }
            }
            catch (System.TimeoutException) { }

            // If that fails, try to enter bootloader at the firmware baud
            if (foundBootloader == false)
            {
                // The 100 ms pauses around the write give the port time after the baud change and
                // give the device time after the command. A port that goes away here ends the run.
                try
                {
                    serial.BaudRate = firmwareBaud;
                    System.Threading.Thread.Sleep(100);

                    // Sends "$VNFWU*" followed by two hex digits of XOR checksum and a newline, at
                    // the firmware rate.
                    serial.Write(VNUtil.CommandString("VNFWU", VNUtil.ChecksumType.Checksum_8bit));
                    System.Threading.Thread.Sleep(100);

                    // Clear out response...
                    try
                    {
                        // Reads and throws away lines until 250 ms pass with no line, so that the
                        // firmware's reply is not taken for a banner later.
                        while (true)  // iterate until exception
                            str = serial.ReadLine().Trim();
                    }
                    catch (System.TimeoutException) { }

                    // Try reading for a response...
                    serial.BaudRate = bootloaderBaud;
                    serial.Write("                ");
                }
                catch
                {
                    print("Exception encountered on serial write...aborting", 1);
                    serial.Close();
                    return;
                }

                try
                {
                    // Unlike the first attempt, this loop keeps reading after a match and stops
                    // only on a timeout, so a banner on any line is accepted.
                    while (true)
                    {
                        str = serial.ReadLine().Trim();

                        Match m = Regex.Match(str, @"^TorteDex Bootloader v.(\d+).(\d+).(\d+).(\d+)");
                        if (m.Success)
                        {
                            bl_major = byte.Parse(m.Groups[1].Value);
                            bl_minor = byte.Parse(m.Groups[2].Value);
                            bl_patch = byte.Parse(m.Groups[3].Value);
                            bl_revision = byte.Parse(m.Groups[4].Value);
                            foundBootloader = true;

                            print(String.Format("Found bootloader version {0}.{1}.{2}.{3}", bl_major, bl_minor, bl_patch, bl_revision), 0);
                        }
                    }
                }
                catch (System.TimeoutException) { }
            }

            if (foundBootloader)
            {
                System.Threading.Thread.Sleep(500);

                print("Programming...", 0);

                System.Threading.Thread.Sleep(500);

                bool success = true;
                // i moves forward only at the end of the loop body; the continue taken on a device
                // error, a bad reply or a missing reply skips that step, and so the same record is
                // sent again.
                int i = 0;
                int blockNum = 0;
                bool sendingData = false;

                while (i < records.Count)
                {
                    /* Update progress (percent complete) */
                    progress((i + 1) * 100 / records.Count);

                    string hexRecord = records[i];

                    // The ':' was removed when loading, so characters 6 and 7 are the record type
                    // field; they are read as a decimal number.
                    byte recordType = byte.Parse(hexRecord.Substring(6, 2));
                    // Each type-6 record prints a "Sending block" line. The first record of
                    // another type after a run of type 6 closes the block: a 6 then a 7 prints
                    // "Sending block 1..." with blockNum 0, then raises it to 1 before the 7
                    // reports "Sending block 1... success".
                    if (recordType == 6)
                    {
                        sendingData = true;
                        print("Sending block " + (blockNum + 1) + "...", 0);
                    }
                    else if (sendingData == true)
                    {
                        blockNum++;
                        sendingData = false;
                    }

                    try
                    {
                        // The CRC covers "VNBLD," plus the record text, not the '$' or '*', and is
                        // sent as four uppercase hex digits.
                        serial.Write(VNUtil.CommandString("VNBLD," + hexRecord,
                            VNUtil.ChecksumType.CRC_16bit));
                    }
                    catch
                    {
                        print("Exception encountered on serial write...aborting", 1);
                        success = false;
                        break;
                    }

                    try
                    {
                        // Exactly one reply line is read for each record sent.
                        str = serial.ReadLine().Trim();

                        try
                        {

                            // Returns the first data byte of the reply as the error code. A bad
                            // frame, a bad checksum or a wrong command name throws an
                            // ArgumentException, which is caught below.
                            int err = ParseCommand(str);

                            // fail if error
                            if (recordType == 7)
                            {
                                if (err != 0)
                                {
                                    print("Sending block " + blockNum + "... failed", 0);
                                    // Once success is false it stays false for the rest of the
                                    // run, even if the record is resent and then accepted.
                                    success = false;
                                }
                                else
                                {
                                    print("Sending block " + blockNum + "... success", 0);
                                    System.Threading.Thread.Sleep(500);
                                }
                            }

                            if (recordType == 1)
                            {
                                if (err != 0)
                                {
                                    print("Program CRC verification failed", 0);
                                    success = false;
                                }
                                else
                                {
                                    print("Program CRC verification succeeded", 0);
                                }

                                // This 500 ms pause follows a type-1 reply whether it passed or
                                // failed.
                                System.Threading.Thread.Sleep(500);
                            }

                            if (err != 0)
                            {
                                if (++errorCount > errorCountLimit)
                                {
                                    print("Error count exceeded...aborting", 1);
                                    success = false;
                                    break;
                                }

                                // resend the same record
                                continue;
                            }
                        }
                        catch (System.ArgumentException)
                        {
                            // A bad reply is counted, then the same record is resent.
                            if (++commFailureCount > commFailureCountLimit)
                            {
                                print("Communication error count exceeded...aborting", 1);
                                success = false;
                                break;
                            }
                            continue;
                        }

                    }
                    catch (System.TimeoutException)
                    {
                        // A missing reply is also counted and the same record resent; only an
                        // exception of another type stops the run at once.
                        if (++timeoutCount > timeoutCountLimit)
                        {
                            print("Timeout count exceeded...aborting", 1);
                            success = false;
                            break;
                        }
                        continue;
                    }
                    catch (System.Exception)
                    {
                        print("Exception encountered on serial read...aborting", 1);
                        success = false;
                        break;
                    }

                    i++;
                }

                if (success == true)
                {
                    print("All data programmed successfully", 0);
                }
                else
                {
                    print("Error encountered during programming", 0);
                }

                // The reset frame is sent after programming whether it succeeded or not, but only
                // when a bootloader banner was found. A failed write is not reported again: the
                // outcome above stands, and the port is closed below.
                try
                {
                    serial.Write(VNUtil.CommandString("VNRST",
                        VNUtil.ChecksumType.CRC_16bit));
                }
                catch { }
            }
            else
            {
                print("Unable to enter bootloader", 1);
            }

            if (serial.IsOpen)
                serial.Close();
        }

        /// <summary>
        /// Returns the lines with the ':' removed, blank lines skipped. Any line that fails a check,
        /// or whose hex digits do not parse, rejects the whole file with an ArgumentException that
        /// names its line, so that no firmware is programmed with records missing.
        /// </summary>
        public static List<string> LoadRecordStrings(string fileName)
        {
            List<string> hexLines = new List<string>();

            StreamReader sr = File.OpenText(fileName);
            string line;
            int lineNumber = 0;

            while ((line = sr.ReadLine()) != null)
            {
                line = line.Trim();
                lineNumber++;

                if (line.Length <= 0)
                    continue;

                try
                {

                    // Eleven is the smallest possible record: ':' plus two count, four address,
                    // two type and two checksum characters.
                    if (line.Length < 11)
                    { throw new System.ArgumentException("Line is too short to contain a valid Intel Hex record"); }

                    // check the ":"
                    if (line[0] != ':')
                    { throw new System.ArgumentException("Line must start with ':'"); }
                    // All offsets from here on count from the first character after the ':'.
                    line = line.Substring(1);

                    // read the number of data bytes
                    byte dataBytes;
                    dataBytes = Convert.ToByte(line.Substring(0, 2), 16);

                    // read the address field
                    UInt16 address;
                    address = Convert.ToUInt16(line.Substring(2, 4), 16);

                    // read the record type
                    byte recordType;
                    recordType = Convert.ToByte(line.Substring(6, 2), 16);
                    // Only type 0 may carry an address; every other record type must have 0000
                    // there.
                    if (recordType != 0 && address != 0)
                        throw new System.ArgumentException("Only data record may have non-zero address");

                    // read the checksum
                    byte checksum_const;
                    // Every record ends with its two-digit checksum.
                    checksum_const = Convert.ToByte(line.Substring(line.Length - 2, 2), 16);

                    //check that hex file length matches number of bytes
                    // account for ':'
                    if (line.Length != 10 + (2 * dataBytes))
                    { throw new System.ArgumentException("Byte count field does not match length of data in record"); }

                    byte[] data = new byte[dataBytes];

                    // The checksum byte is added in with the header bytes, so a valid record sums
                    // to 0 modulo 256. For ":00000001FF" that is 0 + 0 + 0 + 1 + 0xFF = 0x100,
                    // whose low byte is 0.
                    byte checksum_calc = (byte)(dataBytes + (byte)((address & 0xFF00) >> 8) + (byte)(address & 0xFF) + recordType + checksum_const);
                    for (int i = 0; i < dataBytes; i++)
                    {
                        data[i] = Convert.ToByte(line.Substring(8 + (2 * i), 2), 16);
                        checksum_calc += data[i];
                    }

                    //performing checksum
                    //finally adding the checksums obtained together
                    if (checksum_calc != 0)
                    {
                        throw new System.ArgumentException("Checksum is invalid");
                    }

                    hexLines.Add(line);
                }
                catch (Exception ex)
                {
                    sr.Close();
                    throw new System.ArgumentException("Line " + lineNumber + ": " + ex.Message);
                }
            }

            sr.Close();

            return hexLines;
        }

        /// <summary>
        /// Checks the frame of one reply and returns its error code; every framing fault is raised
        /// as an ArgumentException, which ProgramRecords counts as a communication failure.
        /// </summary>
        private static int ParseCommand(string s)
        {
            // basic length check
            if (s.Length < 9)
                throw new System.ArgumentException("String is too short to be a valid response");

            int start = s.IndexOf('$');
            // The last '*' is used, so a '*' inside the content cannot cut it short.
            int end = s.LastIndexOf('*');

            // make sure the string contains both "$" and "*"
            if (start == -1 || end == -1)
                throw new System.ArgumentException("String doesn't contain $ and * characters");

            // sanity check the cst length
            int cst_length = end - start - 1;
            // At least five content characters are needed so that the five-character command name
            // can be read below.
            if (cst_length < 5)
                throw new System.ArgumentException("Command content is too short to be valid");

            string command_cst = s.Substring(start + 1, cst_length);

            // Characters that are not hex digits are skipped, so two hex bytes after '*' mean a
            // CRC and one byte means an 8-bit checksum.
            byte[] command_cs = VNUtil.HexToBytes(s.Substring(end + 1));

            if (command_cs.Length == 1)
            {
                byte calc_8bit = VNUtil.calcChecksum(command_cst);
                byte recv_8bit = command_cs[0];

                if (calc_8bit != recv_8bit)
                { throw new System.ArgumentException("Invalid message checksum"); }

                //Commands should contain CRC not checksum.  Should never reach this point
                throw new System.ArgumentException("Received 8-bit checksum, but bootloader uses 16-bit CRC");
            }
            else if (command_cs.Length == 2)
            {
                UInt16 calc_16bit = VNUtil.calcCRC16(command_cst);
                // The first received byte is the high byte: "*1A2B" gives 0x1A2B.
                UInt16 recv_16bit = (UInt16)((command_cs[0] << 8) | command_cs[1]);

                if (calc_16bit != recv_16bit)
                { throw new System.ArgumentException("Invalid message CRC-16"); }
            }
            else
                throw new System.ArgumentException("No valid checksum found");

            //check the verification word
            if (command_cst.Substring(0, 5) != "VNBLD")
                throw new System.ArgumentException("Invalid command: expected VNBLD but received " + command_cst.Substring(0, 5));

            int errorCode = 0;

            // Decodes the hex after "VNBLD,". Only the first byte is used, and only when there is
            // a comma and at least two characters follow it: "VNBLD,03" gives 3, and "VNBLD,00"
            // gives 0.
            byte[] packet = VNUtil.HexToBytes(command_cst.Substring(6));
            if (command_cst.Length >= 8 && command_cst[5] == ',')
                errorCode = packet[0];

            return errorCode;
        }
    }

    //*************************************
    internal delegate void Printer(string s, int level);

    //*************************************
    internal delegate void Progress(float percent);
}
