// The string table's key mixing and assembly fingerprint, in the smallest form that compiles:
// the table's resource is not part of this build, so nothing is decoded here.
internal static class ByteMixer
{
    internal static byte[] MixBytes(byte[] key, byte[] data)
    {
        return data;
    }
}

internal static class AssemblyFingerprint
{
    internal static long ComputeFingerprint()
    {
        return 0;
    }
}
