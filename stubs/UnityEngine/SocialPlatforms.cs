// Stand-in for UnityEngine.SocialPlatforms, which the game imports and does not call.
namespace UnityEngine.SocialPlatforms
{
    class Unused { }
}
