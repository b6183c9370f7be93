// Stand-in for Unity's event system: the input module's handling of a finger press and release on a UI object.
namespace UnityEngine.EventSystems
{
    /// <summary>
    /// What the engine's input module does when a finger goes down on, and comes up from, a UI object
    /// (there is no raycasting here, so the test or host names the object under the finger).
    /// Down: clears the selection if the object is not the selected one, then sends pointer down to the
    /// first handler from the object up its parents (a Selectable selects itself there). Up: sends
    /// pointer up to the pressed object, then a click if the pressed object is the click handler.
    /// </summary>
    public static class SimulatedPointer
    {
        private static PointerEventData pressData;
        private static GameObject pressedObject;
        private static GameObject objectUnderFinger;

        /// <summary>A finger touches the screen over target.</summary>
        public static void Down(GameObject target)
        {
            EventSystem eventSystem = EventSystem.current;
            pressData = new PointerEventData(eventSystem);
            objectUnderFinger = target;
            if (eventSystem != null && ExecuteEvents.GetEventHandler<ISelectHandler>(target) != eventSystem.currentSelectedGameObject)
            {
                eventSystem.SetSelectedGameObject(null, pressData);
            }
            pressedObject = ExecuteEvents.ExecuteHierarchy(target, pressData, ExecuteEvents.pointerDownHandler);
            if (pressedObject == null)
            {
                pressedObject = ExecuteEvents.GetEventHandler<IPointerClickHandler>(target);
            }
        }

        /// <summary>The finger of the last Down leaves the screen over the same object.</summary>
        public static void Up()
        {
            if (pressData == null)
            {
                return;
            }
            PointerEventData data = pressData;
            GameObject pressed = pressedObject;
            pressData = null;
            pressedObject = null;
            ExecuteEvents.Execute(pressed, data, ExecuteEvents.pointerUpHandler);
            GameObject clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(objectUnderFinger);
            if (pressed != null && pressed == clickHandler)
            {
                ExecuteEvents.Execute(pressed, data, ExecuteEvents.pointerClickHandler);
            }
        }

        /// <summary>Down then Up on target in the same frame: a tap.</summary>
        public static void Tap(GameObject target)
        {
            Down(target);
            Up();
        }
    }
}
