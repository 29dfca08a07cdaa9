// Ease curves shared by the tween stand-ins (uTools and iTween).
namespace uTools
{
    static class Easing
    {
        internal static float Evaluate(string ease, float t)
        {
            switch (ease)
            {
                case "easeInQuad":
                    return t * t;
                case "easeOutBounce":
                    if (t < 1 / 2.75f) return 7.5625f * t * t;
                    if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
                    if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
                    t -= 2.625f / 2.75f;
                    return 7.5625f * t * t + 0.984375f;
                // Every other name, iTween's other curves included, gives linear here.
                default:
                    return t;
            }
        }
    }
}
