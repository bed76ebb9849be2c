// Stand-in for Unity's social platform interface; the sign-in stand-in behind it is UnityEngine.Social.
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
    }
}
