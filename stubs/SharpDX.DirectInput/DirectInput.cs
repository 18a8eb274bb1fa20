/*
 * Stand-in for SharpDX.DirectInput (the managed binding of Windows' DirectInput 8, not served): the game
 * controllers attached to this machine, enumerated, acquired and read as joysticks. No game controller is
 * attached here until one is plugged in with GameControllers.Plug; a plugged controller then shows in the
 * enumeration, reports its absolute X and Y axes over its range and its buttons, and signals the
 * notification event set on it whenever its state changes. Unplugged, it can no longer be read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace SharpDX.DirectInput
{
    public enum DeviceClass
    {
        GameControl = 4,
    }

    [Flags]
    public enum DeviceEnumerationFlags
    {
        AllDevices = 0,
        AttachedOnly = 1,
    }

    [Flags]
    public enum DeviceObjectTypeFlags
    {
        RelativeAxis = 1,
        AbsoluteAxis = 2,
    }

    public enum DeviceAxisMode
    {
        Absolute = 0,
        Relative = 1,
    }

    public struct InputRange
    {
        public InputRange(int minimum, int maximum)
        {
            Minimum = minimum;
            Maximum = maximum;
        }

        public int Minimum;
        public int Maximum;
    }

    /// <summary>The kinds of a device's objects.</summary>
    public static class ObjectGuid
    {
        public static readonly Guid XAxis = new Guid("a36d02e0-c9f3-11cf-bfc7-444553540000");
        public static readonly Guid YAxis = new Guid("a36d02e1-c9f3-11cf-bfc7-444553540000");
    }

    public class DeviceInstance
    {
        public Guid InstanceGuid { get; internal set; }
        public string ProductName { get; internal set; }
    }

    public class DeviceObjectInstance
    {
        public Guid ObjectType { get; internal set; }
        public int ObjectId { get; internal set; }
    }

    public class ObjectProperties
    {
        public InputRange Range { get; internal set; }
    }

    public class DeviceProperties
    {
        public DeviceAxisMode AxisMode { get; set; }
    }

    public class JoystickState
    {
        public int X { get; set; }
        public int Y { get; set; }
        public bool[] Buttons { get; } = new bool[128];
    }

    public class DirectInput : IDisposable
    {
        /// <summary>
        /// Both arguments are ignored, so every plugged controller is listed whatever class or
        /// flags are asked for; DirectInput lists only devices of the requested class.
        /// </summary>
        public IList<DeviceInstance> GetDevices(DeviceClass deviceClass, DeviceEnumerationFlags enumerationFlags)
        {
            return GameControllers.Attached.Select(c => new DeviceInstance { InstanceGuid = c.InstanceGuid, ProductName = c.Name }).ToList();
        }

        public void Dispose()
        {
        }
    }

    public class Joystick : IDisposable
    {
        private readonly GameController _controller;
        private bool _acquired;

        /// <summary>
        /// Failures here and in Acquire and GetCurrentState throw InvalidOperationException named
        /// after the DIERR code, where SharpDX throws SharpDXException carrying that result code.
        /// </summary>
        public Joystick(DirectInput directInput, Guid deviceGuid)
        {
            _controller = GameControllers.Attached.FirstOrDefault(c => c.InstanceGuid == deviceGuid)
                ?? throw new InvalidOperationException("DIERR_DEVICENOTREG: no such device is attached");
        }

        public DeviceProperties Properties { get; } = new DeviceProperties();

        /// <summary>
        /// Only the absolute X and Y axes (ids 0 and 1) are returned, never buttons, where SharpDX
        /// lists each matching object of the device.
        /// </summary>
        public IList<DeviceObjectInstance> GetObjects(DeviceObjectTypeFlags deviceObjectTypeFlags)
        {
            var objects = new List<DeviceObjectInstance>();
            if ((deviceObjectTypeFlags & DeviceObjectTypeFlags.AbsoluteAxis) != 0)
            {
                objects.Add(new DeviceObjectInstance { ObjectType = ObjectGuid.XAxis, ObjectId = 0 });
                objects.Add(new DeviceObjectInstance { ObjectType = ObjectGuid.YAxis, ObjectId = 1 });
            }
            return objects;
        }

        /// <summary>
        /// The id is ignored and the controller's one axis range is returned; SharpDX reads the
        /// range of the object with that id.
        /// </summary>
        public ObjectProperties GetObjectPropertiesById(int objectId)
        {
            return new ObjectProperties { Range = new InputRange(_controller.AxisMinimum, _controller.AxisMaximum) };
        }

        /// <summary>
        /// Any handle other than an EventWaitHandle is dropped and never signalled; SharpDX passes
        /// any WaitHandle on to DirectInput.
        /// </summary>
        public void SetNotification(WaitHandle eventHandle)
        {
            _controller.Notification = eventHandle as EventWaitHandle;
        }

        public void Acquire()
        {
            if (!_controller.IsAttached)
                throw new InvalidOperationException("DIERR_INPUTLOST: the device is no longer attached");
            _acquired = true;
        }

        public void Unacquire()
        {
            _acquired = false;
        }

        public JoystickState GetCurrentState()
        {
            if (!_acquired)
                throw new InvalidOperationException("DIERR_NOTACQUIRED: the device is not acquired");
            if (!_controller.IsAttached)
                throw new InvalidOperationException("DIERR_INPUTLOST: the device is no longer attached");
            return _controller.ReadState();
        }

        public void Dispose()
        {
            _acquired = false;
            _controller.Notification = null;
        }
    }

    /// <summary>The game controllers plugged into this machine.</summary>
    public static class GameControllers
    {
        private static readonly List<GameController> _attached = new List<GameController>();

        internal static GameController[] Attached
        {
            get { lock (_attached) return _attached.ToArray(); }
        }

        /// <summary>Plugs in a controller with X and Y axes over the given range, centred, and 128 buttons.</summary>
        public static GameController Plug(string name, int axisMinimum = 0, int axisMaximum = 65535)
        {
            var controller = new GameController(name, axisMinimum, axisMaximum);
            lock (_attached)
                _attached.Add(controller);
            return controller;
        }

        internal static void Unplug(GameController controller)
        {
            lock (_attached)
                _attached.Remove(controller);
        }
    }

    /// <summary>A game controller plugged into this machine: its stick and buttons are moved and pressed here.</summary>
    public class GameController
    {
        private readonly JoystickState _state = new JoystickState();

        internal GameController(string name, int axisMinimum, int axisMaximum)
        {
            Name = name;
            AxisMinimum = axisMinimum;
            AxisMaximum = axisMaximum;
            _state.X = _state.Y = axisMinimum + (axisMaximum - axisMinimum) / 2;
        }

        public Guid InstanceGuid { get; } = Guid.NewGuid();
        public string Name { get; }
        public int AxisMinimum { get; }
        public int AxisMaximum { get; }
        public bool IsAttached { get; private set; } = true;
        internal EventWaitHandle Notification { get; set; }

        public void Move(int x, int y) => Change(s => { s.X = x; s.Y = y; });

        public void Press(int button) => Change(s => s.Buttons[button] = true);

        public void Release(int button) => Change(s => s.Buttons[button] = false);

        public void Unplug()
        {
            IsAttached = false;
            GameControllers.Unplug(this);
            Notification?.Set();
        }

        internal JoystickState ReadState()
        {
            lock (_state)
            {
                var copy = new JoystickState { X = _state.X, Y = _state.Y };
                Array.Copy(_state.Buttons, copy.Buttons, copy.Buttons.Length);
                return copy;
            }
        }

        private void Change(Action<JoystickState> change)
        {
            lock (_state)
                change(_state);
            Notification?.Set();
        }
    }
}
