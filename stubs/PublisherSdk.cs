// Stand-ins for the publisher's SDK, analytics (LANRIDORFlurry), ads (GBNHZshow, GBNHZinit) and cloud (LANRIDORCloud): each prints what it is asked.
using System;

public class LANRIDORFlurry
{
    public static LANRIDORFlurry Instance { get; } = new LANRIDORFlurry();

    public void pSetEventStr(string eventName)
    {
        Console.WriteLine("  [analytics] " + eventName);
    }
}

public static class GBNHZshow
{
    public static void Show(string placement)
    {
        Console.WriteLine("  [ads] show " + placement);
    }
}

public static class GBNHZinit
{
    static bool loaded;

    public static bool _isLoaded
    {
        get { return loaded; }
        set
        {
            loaded = value;
            Console.WriteLine("  [ads] loaded: " + value);
        }
    }
}

public static class LANRIDORCloud
{
    public static void Uninit()
    {
        Console.WriteLine("  [cloud] uninit");
    }
}
