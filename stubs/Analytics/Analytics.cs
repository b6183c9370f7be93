// Stand-in for the analytics service: keeps every event it receives (in Events) and prints it.
using System;
using System.Collections.Generic;
using System.Linq;

public class Analytics
{
    public class Event
    {
        public string name;
        public Dictionary<string, string> parameters;
        public int increment;
    }

    public readonly List<Event> Events = new List<Event>();
    public int Sessions { get; private set; }

    public void StartSession()
    {
        Sessions++;
        Console.WriteLine("[Analytics] session " + Sessions + " started");
    }

    public void LogEvent(string eventName)
    {
        LogEvent(eventName, null, false);
    }

    public void LogEvent(string eventName, Dictionary<string, string> parameters, bool timed)
    {
        Events.Add(new Event { name = eventName, parameters = parameters });
        Console.WriteLine("[Analytics] " + eventName + (parameters == null ? "" : " {" + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)) + "}"));
    }

    public void IncrementEvent(string eventName, int amount)
    {
        Events.Add(new Event { name = eventName, increment = amount });
        Console.WriteLine("[Analytics] " + eventName + " +" + amount);
    }
}
