// Stand-in for the maker's VnDeviceException: an error reply of the sensor.
using System;

namespace TorteDex.Devices
{
    public class VnDeviceException : Exception
    {
        public VnDeviceException(VnDevice.ErrorCode errorCode)
            : base(DescribeError(errorCode))
        {
            ErrorCode = errorCode;
        }

        public VnDevice.ErrorCode ErrorCode { get; private set; }

        private static string DescribeError(VnDevice.ErrorCode errorCode)
        {
            switch (errorCode)
            {
                case VnDevice.ErrorCode.NotEnoughBaudrate:
                    return "The baudrate is too low for the sensor's asynchronous output. Please increase the baudrate or reduce the output first.";
                case VnDevice.ErrorCode.InvalidParameter:
                    return "The sensor does not accept this value.";
                case VnDevice.ErrorCode.InvalidRegister:
                    return "The sensor does not have this setting.";
                default:
                    return "The sensor reported the error " + errorCode + ".";
            }
        }
    }
}
