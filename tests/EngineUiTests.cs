using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class EngineUiTests : TestBase
{
    [Fact]
    public void ToggleIsOnFiresOnValueChangedOnlyOnChange()
    {
        Toggle toggle = new GameObject("Toggle").AddComponent<Toggle>();
        List<bool> values = new List<bool>();
        toggle.onValueChanged.AddListener(values.Add);

        toggle.isOn = true;
        toggle.isOn = true;
        toggle.isOn = false;

        Assert.Equal(new[] { true, false }, values);
    }

    [Fact]
    public void TapOnNonInteractableButtonDoesNothing()
    {
        new GameObject("EventSystem").AddComponent<EventSystem>();
        GameObject panel = new GameObject("Panel");
        CanvasGroup group = panel.AddComponent<CanvasGroup>();
        Button button = new GameObject("Button").AddComponent<Button>();
        button.transform.SetParent(panel.transform);
        int clicks = 0;
        button.onClick.AddListener(() => clicks++);

        button.interactable = false;
        SimulatedPointer.Tap(button.gameObject);
        button.interactable = true;
        group.interactable = false;
        SimulatedPointer.Tap(button.gameObject);
        Assert.Equal(0, clicks);

        group.interactable = true;
        SimulatedPointer.Tap(button.gameObject);
        Assert.Equal(1, clicks);
        Assert.Same(button.gameObject, EventSystem.current.currentSelectedGameObject);
    }
}
