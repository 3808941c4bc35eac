// Stand-in for the maker's VnDeviceType: the sensor models, named after their model numbers
// ("VN-100S-P-GPS" is Vn100S_P_GPS; see VnDevice.DetermineDeviceType).
namespace TorteDex.Devices
{
    public enum VnDeviceType
    {
        Unknown,
        Vn100R, Vn100R_P, Vn100R_T,
        Vn100S, Vn100S_GPS, Vn100S_P, Vn100S_P_GPS, Vn100S_T_GPS,
        Vn100S_DEVBOARD, Vn100S_P_DEVBOARD, Vn100S_P_EXPCARD, Vn100S_A_EXPCARD,
        Vn100_BOB, Vn100_P_BOB,
        Vn200S, Vn200S_GPS, Vn200S_DEVBOARD, Vn200S_GPS_DEVBOARD, Vn200S_A_EXPCARD, Vn200S_GPS_A_EXPCARD,
        Vn200T, Vn200T_GPS, Vn200S_BOB, Vn200S_GPS_BOB,
        Vn210T, Vn220T, Vn230T, Vn250T,
        Vn300
    }
}
