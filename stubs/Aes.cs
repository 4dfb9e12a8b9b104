// Stand-in for the AES routines the module decrypts with: the algorithm state AES_ALG_INFO and the
// per-mode update steps, the CFB final step and the block functions behind AES_DecUpdate and
// AES_DecFinal. One block is handed to the framework's AES.
using System.Runtime.InteropServices;

/// <summary>
/// +0 mode (1 ECB, 2 CBC, 3 OFB, 4 CFB), +4 padding (1 none, 2 PKCS), +8 IV, +24 chaining block,
/// +40 held-back bytes, +56 their count, +60 key area: the key length in bytes (16, 24 or 32) as a
/// 32-bit word, then the key.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 96)]
internal struct AES_ALG_INFO { }
