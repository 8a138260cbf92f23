/*
 * Two serializable data classes hold per-level integer settings; one also carries a time goal and
 * a cars goal, the other does not. Each class only stores public int fields and formats them into
 * a single debug line. The `using` supplies the Serializable attribute.
 */
using System;

[Serializable]
public class LevelTimeModeSerialized
{
    public int levelIndex;
    public int maxAccidents;
    public int maxCarsOnLevel;
    public int timeGoal;
    public int carsGoal;
    public int carSpeed;
    public int busSpeed;
    public int trailerSpeed;
    public int truckSpeed;
    public int tramSpeed;
    public int speedDelta;

    public override string ToString()
    {
        // The five speeds print in bracketed order car, bus, trailer, truck, tram, followed by
        // speedDelta.
        return "levelIndex:" + levelIndex + " maxAccidents:" + maxAccidents + " maxCarsOnLevel:" + maxCarsOnLevel +
               " timeGoal:" + timeGoal + " carsGoal:" + carsGoal +
               " speeds:[" + carSpeed + "," + busSpeed + "," + trailerSpeed + "," + truckSpeed + "," + tramSpeed + "] speedDelta:" + speedDelta;
    }
}

[Serializable]
public class LevelUnlimitedeSerialized
{
    public int levelIndex;
    public int maxAccidents;
    public int maxCarsOnLevel;
    public int carSpeed;
    public int busSpeed;
    public int trailerSpeed;
    public int truckSpeed;
    public int tramSpeed;
    public int speedDelta;

    public override string ToString()
    {
        // Same layout as the timed class, without the two goal fields.
        return "levelIndex:" + levelIndex + " maxAccidents:" + maxAccidents + " maxCarsOnLevel:" + maxCarsOnLevel + 
               " speeds:[" + carSpeed + "," + busSpeed + "," + trailerSpeed + "," + truckSpeed + "," + tramSpeed + "] speedDelta:" + speedDelta;
    }
}
