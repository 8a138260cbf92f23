/// <summary>
/// Enumerates the two app build types; the first one is the zero default.
/// </summary>
public enum AppType
{
    GooglePlay_iOsFree,
    Amazon_iOsFull,
};
