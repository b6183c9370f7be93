// Stand-in for Unity's event system: PointerEventData, the data passed with pointer down, up and click events.
namespace UnityEngine.EventSystems
{
    /// <summary>Data of a pointer (touch or mouse) event.</summary>
    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }
    }
}
