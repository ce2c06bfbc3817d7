// Stand-in for the phone's vibration plugin: no device is driven, one line is printed instead.
using System;

public static class Vibration
{
    public static void Vibrate(long milliseconds)
    {
        Console.WriteLine($"(the phone vibrates for {milliseconds} ms)");
    }
}
