// Stand-in for the UnbiasedTime vendor plugin (cheat-proof device time): here the plain system clock.
using System;

public class UnbiasedTime
{
    public static UnbiasedTime Instance { get; } = new UnbiasedTime();

    public DateTime Now()
    {
        return DateTime.Now;
    }
}
