// Stand-in for the start call of the obfuscator runtime that the CP2110Stream constructor makes
// first. The real runtime prepares its decoding there; this one does nothing.
namespace cJxwT5Abi5ieaPFhYb
{
    internal static class VGBw0HDkD6ecRxNgrT
    {
        internal static void Gbtav4lzpckc1()
        {
        }
    }
}
