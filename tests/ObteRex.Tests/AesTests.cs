/*
 * Checks the module's AES decryption against ciphertext from the .NET Aes class. Info lays out a
 * native AES_ALG_INFO record by hand, EncryptFramework or EncryptStream makes the reference
 * ciphertext, and Decrypt pushes it through AES_DecUpdate twice and then AES_DecFinal, joining all
 * output into one buffer. The mode numbers follow from the reference each test picks: 1 is ECB, 2
 * CBC, 3 OFB and 4 CFB. The tests cover each mode with padding type 2, padding types 1 and 3 on
 * whole blocks, bad padding bytes, the final step with no held data or a partial block, an unknown
 * mode, and the MD5 word packing helpers.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using Xunit;

public unsafe class AesTests
{
    /// <summary>
    /// Sixteen bytes (7, 14, ... 112), so AES-128; the same key goes into the native record and
    /// into the reference encryptor.
    /// </summary>
    private static readonly byte[] Key = Enumerable.Range(1, 16).Select(i => (byte)(i * 7)).ToArray();
    /// <summary>
    /// IV bytes run from 199 down to 184; the native record and every reference encryption start
    /// from this same value.
    /// </summary>
    private static readonly byte[] IV = Enumerable.Range(1, 16).Select(i => (byte)(200 - i)).ToArray();

    /// <summary>
    /// AES_ALG_INFO on the native heap as the init step leaves it: mode, padding, the IV at +8 and
    /// in the chaining block at +24, the key area at +60.
    /// </summary>
    private static AES_ALG_INFO* Info(int mode, int padding)
    {
        // All 96 bytes start at zero, so any field not written below reads as zero.
        byte* info = (byte*)Native.Zeroed(96u);
        *(int*)info = mode;
        *(int*)(info + 4) = padding;
        for (int i = 0; i < 16; i++)
        {
            info[8 + i] = IV[i];
            // The chaining block starts equal to the IV, because the first ciphertext block is
            // chained against it.
            info[24 + i] = IV[i];
        }
        *(int*)(info + 60) = Key.Length;
        for (int i = 0; i < Key.Length; i++)
        {
            // Key bytes follow the length word at +60, from +64 to +79.
            info[64 + i] = Key[i];
        }
        return (AES_ALG_INFO*)info;
    }

    /// <summary>
    /// TransformFinalBlock encrypts the whole input in one call and applies the padding; with
    /// PaddingMode.None the input must be a multiple of 16 bytes.
    /// </summary>
    private static byte[] EncryptFramework(CipherMode mode, PaddingMode padding, byte[] plain)
    {
        using (Aes aes = Aes.Create())
        {
            aes.Mode = mode;
            aes.Padding = padding;
            aes.Key = Key;
            aes.IV = IV;
            using (ICryptoTransform t = aes.CreateEncryptor())
            {
                return t.TransformFinalBlock(plain, 0, plain.Length);
            }
        }
    }

    /// <summary>
    /// OFB and CFB chained from ECB blocks: the keystream is the chaining block encrypted; OFB
    /// feeds back the keystream, CFB the ciphertext.
    /// </summary>
    private static byte[] EncryptStream(bool cfb, byte[] plain)
    {
        // Cloned so the shared static IV is not overwritten by the feedback.
        byte[] chain = (byte[])IV.Clone();
        byte[] cipher = new byte[plain.Length];
        for (int offset = 0; offset < plain.Length; offset += 16)
        {
            // One 16-byte block in ECB with no padding is the bare block cipher, so this is the
            // keystream block for this offset.
            byte[] stream = EncryptFramework(CipherMode.ECB, PaddingMode.None, chain);
            // The last block may be partial: 45 bytes gives 16, 16 and 13, and the ciphertext
            // stays 45 bytes long with no padding.
            int n = Math.Min(16, plain.Length - offset);
            for (int i = 0; i < n; i++)
            {
                cipher[offset + i] = (byte)(plain[offset + i] ^ stream[i]);
            }
            // On the last partial block Take(16) yields fewer than 16 bytes, but the loop ends
            // there, so that chain is never used.
            chain = cfb ? cipher.Skip(offset).Take(16).ToArray() : stream;
        }
        return cipher;
    }

    /// <summary>
    /// Feeds cipher to AES_DecUpdate in two uneven calls, then AES_DecFinal.
    /// </summary>
    private static byte[] Decrypt(AES_ALG_INFO* info, byte[] cipher, out uint finalResult)
    {
        // Room for the whole ciphertext plus 32 spare bytes.
        byte* output = (byte*)Module1.@new((uint)cipher.Length + 32u);
        uint total = 0u;
        fixed (byte* c = cipher)
        {
            // Seven bytes is less than one block, so the module has to hold partial input across
            // calls; the second call gets the rest.
            uint first = (uint)Math.Min(7, cipher.Length);
            uint length;
            Assert.Equal(0u, Module1.AES_DecUpdate(info, c, first, output, &length));
            total += length;
            Assert.Equal(0u, Module1.AES_DecUpdate(info, c + first, (uint)cipher.Length - first, output + total, &length));
            total += length;
            // The final result is handed back instead of asserted, so tests can expect failure
            // codes; its length is still added to total.
            finalResult = Module1.AES_DecFinal(info, output + total, &length);
            total += length;
        }
        // total is the sum of the three reported lengths; once padding is removed it is shorter
        // than the ciphertext.
        byte[] plain = new byte[total];
        for (int i = 0; i < total; i++)
        {
            plain[i] = output[i];
        }
        return plain;
    }

    /// <summary>
    /// ECB 28 pads to 32; CBC 44 pads to 48; CBC 16 is whole, so PKCS7 adds a full padding block
    /// and the ciphertext is 32; OFB and CFB use 45 (partial tail) and 48 (whole blocks).
    /// </summary>
    [Theory]
    [InlineData(1, 28)]
    [InlineData(2, 44)]
    [InlineData(2, 16)]
    [InlineData(3, 45)]
    [InlineData(4, 45)]
    [InlineData(4, 48)]
    public void EachModeDecryptsWhatWasEncrypted(int mode, int length)
    {
        byte[] plain = Enumerable.Range(0, length).Select(i => (byte)(i * 13 + 5)).ToArray();
        byte[] cipher = mode == 1 ? EncryptFramework(CipherMode.ECB, PaddingMode.PKCS7, plain)
            : mode == 2 ? EncryptFramework(CipherMode.CBC, PaddingMode.PKCS7, plain)
            : EncryptStream(mode == 4, plain);
        uint result;
        // Padding type 2 is checked against PKCS7 for ECB and CBC; for the stream modes the
        // reference ciphertext has no padding at all.
        Assert.Equal(plain, Decrypt(Info(mode, 2), cipher, out result));
        Assert.Equal(0u, result);
    }

    [Fact]
    public void PaddingTypeOneKeepsTheWholeLastBlock()
    {
        byte[] plain = Enumerable.Range(0, 32).Select(i => (byte)i).ToArray();
        uint result;
        // With padding type 1 and unpadded CBC input, all 32 bytes come back and the final call
        // succeeds.
        Assert.Equal(plain, Decrypt(Info(2, 1), EncryptFramework(CipherMode.CBC, PaddingMode.None, plain), out result));
        Assert.Equal(0u, result);
        // Padding type 3 on unpadded ECB makes the final call return 4097.
        Decrypt(Info(1, 3), EncryptFramework(CipherMode.ECB, PaddingMode.None, plain), out result);
        Assert.Equal(4097u, result);
    }

    [Theory]
    [InlineData(0)]
    [InlineData(17)]
    [InlineData(3)]
    public void BadPaddingIsRefused(byte last)
    {
        // Sixteen bytes of 4 with the last byte changed: 0 and 17 lie outside 1 to 16, and 3 is in
        // range but the bytes before it are 4, not 3.
        byte[] plain = Enumerable.Repeat((byte)4, 16).ToArray();
        plain[15] = last;
        uint result;
        Decrypt(Info(1, 2), EncryptFramework(CipherMode.ECB, PaddingMode.None, plain), out result);
        Assert.Equal(4099u, result);
    }

    [Fact]
    public void FinalNeedsOneWholeHeldBlock()
    {
        AES_ALG_INFO* info = Info(2, 2);
        // 99 is a sentinel, so the next assert shows that the final call really writes zero.
        uint length = 99u;
        byte* output = (byte*)Module1.@new(32u);
        Assert.Equal(0u, Module1.AES_DecFinal(info, output, &length));
        Assert.Equal(0u, length);

        fixed (byte* c = new byte[10])
        {
            // Ten bytes is less than a block, so nothing is output and the bytes stay held; the
            // final call then returns 4101.
            Module1.AES_DecUpdate(info, c, 10u, output, &length);
        }
        Assert.Equal(0u, length);
        Assert.Equal(4101u, Module1.AES_DecFinal(info, output, &length));

        // Mode 5 makes both the update call and the final call return 4097.
        AES_ALG_INFO* unknown = Info(5, 2);
        Assert.Equal(4097u, Module1.AES_DecUpdate(unknown, output, 16u, output, &length));
        Assert.Equal(4097u, Module1.AES_DecFinal(unknown, output, &length));
    }

    [Fact]
    public void Md5PacksLittleEndianWords()
    {
        byte* bytes = stackalloc byte[8];
        uint* words = stackalloc uint[2];
        for (int i = 0; i < 8; i++)
        {
            bytes[i] = (byte)(i + 1);
        }
        Module1.PackBytesToWords(null, bytes, words, 5u);
        // The first byte lands in the lowest bits of each word, so bytes 01 02 03 04 read as
        // 0x04030201.
        Assert.Equal(0x04030201u, words[0]);
        Assert.Equal(0x08070605u, words[1]);

        byte* back = stackalloc byte[8];
        // Unpacking with the same count gives back the original eight bytes.
        Module1.UnpackWordsToBytes(null, words, back, 5u);
        for (int i = 0; i < 8; i++)
        {
            Assert.Equal(bytes[i], back[i]);
        }
    }
}
