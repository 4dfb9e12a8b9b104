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

internal partial class Module1
{
    /// <summary>
    /// Decrypts one 16-byte block in place with the key area's key.
    /// </summary>
    internal unsafe static void AES_Decrypt(void* key, byte* block)
    {
        TransformBlock(key, block, false);
    }

    /// <summary>
    /// Encrypts one 16-byte block in place with the key area's key.
    /// </summary>
    internal unsafe static void AES_Encrypt(void* key, byte* block)
    {
        TransformBlock(key, block, true);
    }

    /// <summary>
    /// The key area holds the key's length in bytes as a 32-bit word, then the key.
    /// </summary>
    private unsafe static void TransformBlock(void* key, byte* block, bool encrypt)
    {
        byte[] keyBytes = new byte[*(int*)key];
        Marshal.Copy((System.IntPtr)((byte*)key + 4), keyBytes, 0, keyBytes.Length);
        byte[] data = new byte[16];
        Marshal.Copy((System.IntPtr)block, data, 0, 16);
        using (System.Security.Cryptography.Aes aes = System.Security.Cryptography.Aes.Create())
        {
            aes.Mode = System.Security.Cryptography.CipherMode.ECB;
            aes.Padding = System.Security.Cryptography.PaddingMode.None;
            aes.Key = keyBytes;
            using (System.Security.Cryptography.ICryptoTransform transform = encrypt ? aes.CreateEncryptor() : aes.CreateDecryptor())
            {
                data = transform.TransformFinalBlock(data, 0, 16);
            }
        }
        Marshal.Copy(data, 0, (System.IntPtr)block, 16);
    }

    internal unsafe static uint ECB_DecUpdate(AES_ALG_INFO* AlgInfo, byte* CipherTxt, uint CipherTxtLen, byte* PlainTxt, uint* PlainTxtLen)
    {
        return DecryptHeldBlocks(AlgInfo, CipherTxt, CipherTxtLen, PlainTxt, PlainTxtLen);
    }

    internal unsafe static uint CBC_DecUpdate(AES_ALG_INFO* AlgInfo, byte* CipherTxt, uint CipherTxtLen, byte* PlainTxt, uint* PlainTxtLen)
    {
        return DecryptHeldBlocks(AlgInfo, CipherTxt, CipherTxtLen, PlainTxt, PlainTxtLen);
    }

    internal unsafe static uint OFB_DecUpdate(AES_ALG_INFO* AlgInfo, byte* CipherTxt, uint CipherTxtLen, byte* PlainTxt, uint* PlainTxtLen)
    {
        return DecryptHeldBlocks(AlgInfo, CipherTxt, CipherTxtLen, PlainTxt, PlainTxtLen);
    }

    internal unsafe static uint CFB_DecUpdate(AES_ALG_INFO* AlgInfo, byte* CipherTxt, uint CipherTxtLen, byte* PlainTxt, uint* PlainTxtLen)
    {
        return DecryptHeldBlocks(AlgInfo, CipherTxt, CipherTxtLen, PlainTxt, PlainTxtLen);
    }

    /// <summary>
    /// The update step of every mode: the ciphertext is gathered into the block held at +40 (count
    /// at +56), and a full held block is decrypted only once more ciphertext follows it, so the
    /// last 1 to 16 bytes seen stay held for the DecFinal functions.
    /// </summary>
    private unsafe static uint DecryptHeldBlocks(AES_ALG_INFO* AlgInfo, byte* CipherTxt, uint CipherTxtLen, byte* PlainTxt, uint* PlainTxtLen)
    {
        uint held = (uint)*(int*)((nint)AlgInfo + 56);
        *PlainTxtLen = 0u;
        while (CipherTxtLen > 0u)
        {
            if (held == 16u)
            {
                DecryptHeldBlock(AlgInfo, PlainTxt + *PlainTxtLen, 16u);
                *PlainTxtLen = *PlainTxtLen + 16u;
                held = 0u;
            }
            uint n = 16u - held < CipherTxtLen ? 16u - held : CipherTxtLen;
            System.Buffer.MemoryCopy(CipherTxt, (byte*)AlgInfo + 40 + held, n, n);
            CipherTxt += n;
            CipherTxtLen -= n;
            held += n;
        }
        *(int*)((nint)AlgInfo + 56) = (int)held;
        return 0u;
    }

    /// <summary>
    /// Decrypts the first count bytes held at +40 by the mode at +0. ECB decrypts the block; CBC
    /// decrypts, XORs with the chaining block at +24 and makes the ciphertext the chaining block;
    /// OFB XORs with the block at +24 encrypted in place; CFB XORs with the chaining block encrypted
    /// and then makes the ciphertext the chaining block.
    /// </summary>
    private unsafe static void DecryptHeldBlock(AES_ALG_INFO* AlgInfo, byte* PlainTxt, uint count)
    {
        byte* held = (byte*)AlgInfo + 40;
        byte* chain = (byte*)AlgInfo + 24;
        int mode = *(int*)AlgInfo;
        if (mode <= 2)
        {
            System.Buffer.MemoryCopy(held, PlainTxt, 16, 16);
            AES_Decrypt((byte*)AlgInfo + 60, PlainTxt);
        }
        else
        {
            AES_Encrypt((byte*)AlgInfo + 60, chain);
        }
        for (uint i = 0u; mode != 1 && i < count; i++)
        {
            PlainTxt[i] = (byte)(mode == 2 ? PlainTxt[i] ^ chain[i] : held[i] ^ chain[i]);
        }
        if (mode == 2 || mode == 4)
        {
            System.Buffer.MemoryCopy(held, chain, 16, 16);
        }
    }

    /// <summary>
    /// Like OFB_DecFinal with ciphertext feedback: the held bytes XOR the encrypted chaining block,
    /// and the output length is the held count.
    /// </summary>
    internal unsafe static uint CFB_DecFinal(AES_ALG_INFO* AlgInfo, byte* PlainTxt, uint* PlainTxtLen)
    {
        uint t = (uint)*(int*)((nint)AlgInfo + 56);
        DecryptHeldBlock(AlgInfo, PlainTxt, t);
        *PlainTxtLen = t;
        return 0u;
    }
}
