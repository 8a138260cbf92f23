/// <summary>
/// Enumerates the three game modes; TIME is the zero default.
/// </summary>
public enum GameMode {TIME, TRAFFIC, ENDLESS}
