/*
 * Declares a source that takes a request built from an ad id, a user id and a preview string and
 * reports the result through success or failure events; an enum of tag names sits alongside it.
 */
using System.Xml.Serialization;

namespace Adman
{
    public enum TagName
    {
        CompanionAds,
        Duration,
        Impression,
        Creative,
        TrackingEvents,
        StaticResource,
        MediaFiles,
        Extensions
    }

    public interface IAdmanSource
    {
        event OnErrorDelegate OnFail;
        event OnSuccessDelegate OnSuccess;
        void Request(AdmanId id, UserId userId, string preview);
    }

    public delegate void OnSuccessDelegate(AdmanData data);
    public delegate void OnErrorDelegate(string msg);

}
