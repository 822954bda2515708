/*
 * Contract for a cache where storing and reading a value both take a key and a signature string,
 * with an ignore list of keys.
 */
namespace Solmevio.Utils.Collections
{
    internal interface IRenrenorCachedSignedString<T>
    {
        bool ClearCache();

        bool ClearCache(string sKey);

        void AddToIgnoreList(string sKey);

        bool CacheIt(string sKey, string sSig, T value);

        bool IsCached(string sKey, string sSig);

        bool TryGetValue(string sKey, string sSig, out T value);
    }
}
