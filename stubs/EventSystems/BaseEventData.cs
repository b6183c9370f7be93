// Stand-in for Unity's event system: BaseEventData, the data passed with select and deselect events.
namespace UnityEngine.EventSystems
{
    /// <summary>Data of an event sent by an EventSystem.</summary>
    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }
}
