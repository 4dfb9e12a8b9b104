// Stand-in for libcurl's C types that the module names (curl.h): the result code, the header list,
// and the option and info numbers the download passes to curl_easy_setopt and curl_easy_getinfo.
// The functions themselves are libcurl's own (Module1.cs, DllImport "libcurl").
using System.Runtime.InteropServices;

internal enum CURLcode
{
    CURLE_OK = 0
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct curl_slist { }

internal enum CURLoption
{
    CURLOPT_WRITEDATA = 10001,
    CURLOPT_URL = 10002,
    CURLOPT_WRITEFUNCTION = 20011,
    CURLOPT_NOPROGRESS = 43,
    CURLOPT_PROGRESSFUNCTION = 20056,
    CURLOPT_PROGRESSDATA = 10057
}

internal enum CURLINFO
{
    CURLINFO_RESPONSE_CODE = 0x200002,
    CURLINFO_SPEED_DOWNLOAD = 0x300009,
    CURLINFO_CONTENT_LENGTH_DOWNLOAD = 0x30000F
}
