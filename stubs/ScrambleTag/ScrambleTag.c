/*
 * A plain stand-in for ScrambleTag.dll, the reader maker's native library that ScrambleTag.cs
 * calls; it is not the maker's algorithm. Its own rule: a scrambled tag holds 16 bytes, the 12
 * source bytes XORed with the key bytes K5 and K6 in turn, then K5, K6 and two check bytes (the
 * sum and the XOR of the 12 source bytes). NetFrame.dll.config maps C:/ScrambleTag.dll to the
 * libScrambleTag.so built from this file.
 */

/* Fills the two key bytes from a 16-byte EPC. */
int GetK5K6Data(const unsigned char *EPCAddress, unsigned char *K5K6Address)
{
    K5K6Address[0] = EPCAddress[12];
    K5K6Address[1] = EPCAddress[13];
    return 0;
}

/* Unscrambles the first 12 of the 16 bytes in place; 0 when the check bytes match them. */
int GetScrambleTag(const unsigned char *K5K6Ptr, unsigned char *Address)
{
    unsigned char sum = 0;
    unsigned char xor = 0;
    int i;
    for (i = 0; i < 12; i++)
    {
        Address[i] ^= K5K6Ptr[i % 2];
        sum += Address[i];
        xor ^= Address[i];
    }
    return Address[14] == sum && Address[15] == xor ? 0 : 1;
}

/* Writes the 16 scrambled bytes of 12 source bytes; the key comes from the check bytes. */
int WriteDataAlgorithm(const unsigned char *SourceAddress, unsigned char *Address)
{
    unsigned char sum = 0;
    unsigned char xor = 0;
    int i;
    for (i = 0; i < 12; i++)
    {
        sum += SourceAddress[i];
        xor ^= SourceAddress[i];
    }
    Address[12] = sum ^ 0xA5;
    Address[13] = xor ^ 0x5A;
    Address[14] = sum;
    Address[15] = xor;
    for (i = 0; i < 12; i++)
    {
        Address[i] = SourceAddress[i] ^ Address[12 + i % 2];
    }
    return 0;
}
