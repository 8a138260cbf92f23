/*
 * Declares the callback signatures for banner, playback-progress and state-change notifications in
 * this namespace.
 */
namespace Adman
{
    public delegate void BannerEmptyDelegate();
    public delegate void BannerStringDelegate(string val);
    public delegate void ChangeProgressDelegate(float position, float length);
    public delegate void StateChangedDelegate(AdmanState state);
}
