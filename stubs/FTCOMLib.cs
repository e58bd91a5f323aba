// Stand-in for the USB key's COM interop assembly (FTCOMLib), which ships with the key's driver
// and can't be had here. It only declares what CAKeyHelper calls; the real object comes from the
// driver's COM registration (CLSID BFE40BC3-0B0E-4DB1-9DAE-9705EAACCD4D).
namespace FTCOMLib
{
    public interface FTCOMCtrl
    {
        int FTPinVerify(string Pin);
        string FTGetKeySN();
    }
}
