// Stand-in for the store library's utilities.
using UnityEngine;

namespace Soomla
{
    public static class SoomlaUtils
    {
        public static void LogError(string tag, string message)
        {
            Debug.Log(tag + ": " + message);
        }
    }
}
