// Stand-in for the string lookup of the obfuscator runtime that CP2110Stream calls. The real
// runtime decodes strings hidden in the protected assembly; this one decodes nothing and answers
// an opaque placeholder made from the string's number.
namespace btFy13pd5uf4WC4h18
{
    internal static class kgbOBx7BanbFa22Hp9
    {
        internal static string ol99ukmDA(int number)
        {
            return "<" + number + ">";
        }
    }
}
