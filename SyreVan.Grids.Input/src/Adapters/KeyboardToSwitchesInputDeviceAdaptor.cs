/*
 * Presents a keyboard as a switch device: each key press or release becomes a switch Down or Up
 * event. The event's index is the key's position in a keyboard mapping, and the keyboard's axes
 * behaviour passes through unchanged. The outer adaptor builds and owns the inner
 * KeyboardToSwitchesAdapter. That adapter installs the mapping on the keyboard, listens to its key
 * events and undoes both when disposed.
 */
using System;
using System.Collections.Generic;
using SyreVan.Grids.Input.Hardware;
using SyreVan.Grids.Input.Hardware.Behaviours;
using SyreVan.Grids.Storage.Grid3.ComputerSettings;

// ReSharper disable once CheckNamespace
namespace SyreVan.Grids.Input.Adapters
{
  public class KeyboardToSwitchesInputDeviceAdaptor : SyreVan.ComponentModel.DisposableBase, IInputDevice
  {
    private readonly IAxes _axes;
    private readonly ISwitches _switches;

    public KeyboardToSwitchesInputDeviceAdaptor(IInputDevice keyboard, KeyboardMappingCollection keyboardMappings)
    {
      _axes = keyboard.GetBehaviourOfType<IAxes>();
      // Registered for disposal, so disposing the adaptor also detaches the key handlers and
      // clears the keyboard's mapping.
      _switches = AddDisposable(new KeyboardToSwitchesAdapter(keyboard.GetBehaviourOfType<IKeyboard>(), keyboardMappings));
    }

    public IEnumerable<IInputBehaviour> Behaviours
    {
      get
      {
        yield return _switches;
        yield return _axes;
      }
    }
  }

  public class KeyboardToSwitchesAdapter : SyreVan.ComponentModel.DisposableBase, ISwitches
  {
    private readonly IKeyboard _keyboard;

    public int SwitchCount
    {
      // There is one switch per mapping entry, so indices run from 0 to Count minus 1 and match
      // the ButtonIndex raised for a key.
      get { return _keyboard.Mapping.Count; }
    }

    public bool IsConnected
    {
      get { return true; }
      set { }
    }

    public event EventHandler<InputDeviceButtonEventArgs> Down;
    public event EventHandler<InputDeviceButtonEventArgs> Up;

    private void OnKeyDown(object sender, InputDeviceKeyEventArgs e)
    {
      RaiseButtonEvent(e, Down);
    }

    private void OnKeyUp(object sender, InputDeviceKeyEventArgs e)
    {
      RaiseButtonEvent(e, Up);
    }

    public KeyboardToSwitchesAdapter(IKeyboard keyboard, KeyboardMappingCollection keyboardMappings)
    {
      _keyboard = keyboard;
      _keyboard.Mapping = keyboardMappings;
      AddDisposeAction(() => _keyboard.Mapping = null);
      AddDisposableEventHandler<EventHandler<InputDeviceKeyEventArgs>>(h => _keyboard.KeyUp += h, h => _keyboard.KeyUp -= h, OnKeyUp);
      AddDisposableEventHandler<EventHandler<InputDeviceKeyEventArgs>>(h => _keyboard.KeyDown += h, h => _keyboard.KeyDown -= h, OnKeyDown);
    }

    private void RaiseButtonEvent(InputDeviceKeyEventArgs e, EventHandler<InputDeviceButtonEventArgs> handler)
    {
      // The whole mapping is scanned, so a key listed at several positions raises one event per
      // position. With mapping [A, B, A], pressing A raises events for indices 0 and 2, and an
      // unmapped key raises none.
      for (int index = 0; index < _keyboard.Mapping.Count; index++)
      {
        if (_keyboard.Mapping[index] == e.KeyCode && handler != null)
          handler(this, new InputDeviceButtonEventArgs(index, e.Timestamp));
      }
    }

    public event EventHandler IsConnectedChanged;
  }
}
