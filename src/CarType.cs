/// <summary>
/// Enumerates vehicle kinds; Way builds its spawn list from one entry of these per vehicle.
/// </summary>
public enum CarType { BUS, CAR, TRUCK, TRAILER, TRAM }
