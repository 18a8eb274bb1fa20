/*
 * Turns SmartEye UDP datagrams into SeDataPacket dictionaries keyed by output data id, and parses
 * comma-separated text into point structs. SEDataStream asks SEWrapper to open a UDP stream for
 * the requested ids. A named background thread then binds a UdpClient to the same port, reads each
 * datagram's big-endian packet header, and reads subpacket header and content pairs through the
 * reader extensions until no bytes remain. Each complete packet is raised through
 * DataPacketReceived, and consumers can call ExtractScreenPoint on it to get a screen gaze point.
 * Disposal closes the wrapper stream, cancels the token shared with the thread, and waits for the
 * thread to exit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using SyreVan.ComponentModel;
using SyreVan.Common;
using SyreVan.EyeGaze.Desktop.SmartEye.API;
using SyreVan.Logging;
using SyreVan.Utils;

namespace SyreVan.EyeGaze.Desktop.SmartEye
{
    public static class SEDataExtensions
    {
        /// <summary>
        /// Only x and y are kept; z is dropped.
        /// </summary>
        public static SyreVan.Common.Point ToCommonPoint(this SEPoint3D point)
        {
            return new SyreVan.Common.Point(point.x, point.y);
        }

        /// <summary>
        /// The header is 8 bytes, read in this order: a 4-byte sync id, a 2-byte type and a 2-byte
        /// length. SEDataStream rejects datagrams shorter than this before calling it.
        /// </summary>
        public static SEPacketHeader ReadPacketHeader(this BigEndianBinaryReader reader)
        {
            return new SEPacketHeader
            {
                syncId = reader.ReadUInt32(),
                packetType = reader.ReadUInt16(),
                length = reader.ReadUInt16(),
            };
        }

        /// <summary>
        /// Reads 4 bytes: a 2-byte id, cast to SEOutputDataId, then a 2-byte length. The content
        /// reader works out the content size from the id alone.
        /// </summary>
        public static SESubPacketHeader ReadSubPacketHeader(this BigEndianBinaryReader reader)
        {
            return new SESubPacketHeader
            {
                id = (SEOutputDataId)reader.ReadUInt16(),
                length = reader.ReadUInt16(),
            };
        }

        /// <summary>
        /// Returns a boxed byte, uint, double, SEPoint3D or SEWorldIntersectionStruct[], depending
        /// on id. Callers must ask GetValue or TryGetValue for that exact type. An unlisted id
        /// throws, and the stream loop then drops the whole datagram.
        /// </summary>
        public static object ReadNextSubPacketContent(this BigEndianBinaryReader reader, SEOutputDataId id)
        {
            switch (id)
            {
                case SEOutputDataId.SELeftEyelidState:
                case SEOutputDataId.SERightEyelidState:
                    return reader.ReadByte();
                case SEOutputDataId.SEFrameNumber:
                case SEOutputDataId.SEBlink:
                    return reader.ReadUInt32();
                case SEOutputDataId.SELeftGazeDirectionQ:
                case SEOutputDataId.SERightGazeDirectionQ:
                case SEOutputDataId.SELeftPupilDiameter:
                case SEOutputDataId.SERightPupilDiameter:
                    return reader.ReadDouble();
                case SEOutputDataId.SEHeadPosition:
                case SEOutputDataId.SELeftGazeOrigin:
                case SEOutputDataId.SERightGazeOrigin:
                case SEOutputDataId.SELeftEyePosition:
                case SEOutputDataId.SERightEyePosition:
                case SEOutputDataId.SEEstimatedLeftGazeOrigin:
                case SEOutputDataId.SEEstimatedRightGazeOrigin:
                case SEOutputDataId.SEEstimatedLeftEyePosition:
                case SEOutputDataId.SEEstimatedRightEyePosition:
                    return reader.ReadPoint3D();
                case SEOutputDataId.SEClosestWorldIntersection:
                case SEOutputDataId.SEFilteredClosestWorldIntersection:
                case SEOutputDataId.SELeftClosestWorldIntersection:
                case SEOutputDataId.SERightClosestWorldIntersection:
                case SEOutputDataId.SEFilteredLeftClosestWorldIntersection:
                case SEOutputDataId.SEFilteredRightClosestWorldIntersection:
                    return reader.ReadWorldIntersections();
                default:
                    throw new NotImplementedException($"SmartEye subpacket header id: {id}");
            }
        }

        /// <summary>
        /// Reads three doubles, 24 bytes in all, in x, y, z order.
        /// </summary>
        public static SEPoint3D ReadPoint3D(this BigEndianBinaryReader reader)
        {
            return new SEPoint3D
            {
                x = reader.ReadDouble(),
                y = reader.ReadDouble(),
                z = reader.ReadDouble(),
            };
        }

        /// <summary>
        /// The string is prefixed with a 2-byte byte count and decoded as UTF-8. A count of 0
        /// yields an empty string.
        /// </summary>
        public static SEString ReadSeString(this BigEndianBinaryReader reader)
        {
            var s = new SEString();
            s.size = reader.ReadUInt16();
            s.value = Encoding.UTF8.GetString(reader.ReadBytes(s.size));
            return s;
        }

        /// <summary>
        /// Reads a 2-byte count, then that many intersections. ToArray evaluates the Select in
        /// order, so each intersection is read sequentially from the stream. A count of 0 gives an
        /// empty array.
        /// </summary>
        public static SEWorldIntersectionStruct[] ReadWorldIntersections(this BigEndianBinaryReader reader)
        {
            return Enumerable.Range(0, reader.ReadUInt16())
                .Select(i => reader.ReadWorldIntersection()).ToArray();
        }

        public static SEWorldIntersectionStruct ReadWorldIntersection(this BigEndianBinaryReader reader)
        {
            return new SEWorldIntersectionStruct
            {
                worldPoint = reader.ReadPoint3D(),
                objectPoint = reader.ReadPoint3D(),
                objectName = reader.ReadSeString(),
            };
        }

        /// <summary>
        /// Returns null when the packet lacks dataId or no intersection matches either name. If an
        /// intersection named after the screen exists, its point is returned as is. If only one
        /// named after the margins exists, that point is snapped onto the screen by the world
        /// model.
        /// </summary>
        public static Common.Point? ExtractScreenPoint(this SeDataPacket packet, SEOutputDataId dataId, SEWorldModel worldModel)
        {
            var intersectionData = packet.GetValue<SEWorldIntersectionStruct[]>(dataId);

            var screenPoint = GetScreenIntersectionPoint(intersectionData, worldModel.Screen.Name);

            if (!screenPoint.HasValue && worldModel.ScreenMargins != null)
            {
                var marginPoint = GetScreenIntersectionPoint(intersectionData, worldModel.ScreenMargins.Name);
                screenPoint = marginPoint.HasValue ? worldModel.SnapMarginPointToScreen(marginPoint.Value) : (Common.Point?)null;
            }

            return screenPoint;
        }

        private static Common.Point? GetScreenIntersectionPoint(this SEWorldIntersectionStruct[] intersectionData, string name)
        {
            // A null array here comes from GetValue's default when the packet has no entry for the
            // id.
            if (intersectionData != null)
            {
                for (int i = 0; i < intersectionData.Length; ++i)
                {
                    // Names are compared exactly and the first match wins. The object-local point
                    // is returned, not the world point.
                    if (intersectionData[i].objectName.value == name)
                    {
                        return intersectionData[i].objectPoint.ToCommonPoint();
                    }
                }
            }

            return null;
        }
    }

    public static class SEDataRegex
    {
        /// <summary>
        /// Neither pattern is anchored, and .+ is greedy, so x takes everything up to the last
        /// commas the pattern allows. For example, "1,2,3" against the 2D pattern gives x "1,2" and
        /// y "3".
        /// </summary>
        private const string SePoint2DPattern = @"(?<x>.+),(?<y>.+)";
        private const string SePoint3DPattern = @"(?<x>.+),(?<y>.+),(?<z>.+)";

        /// <summary>
        /// On failure the error is logged and default(T) is returned, which is the all-zero point.
        /// </summary>
        public static T TryParse<T>(string input) where T : struct
        {
            var output = TryParse<T>(input, out var success);

            if (!success)
            {
                Logger.Instance.Error("SEDataReading failed to parse " + input + " to type " + typeof(T).Name);
            }

            return output;
        }

        private static T TryParse<T>(string input, out bool success)
            where T : struct
        {
            success = false;

            // Dispatches on the type's name. Any other struct type returns default with success
            // false, so the public overload logs an error.
            switch (typeof(T).Name)
            {
                case "SEPoint2D":
                    return (T)(object)ParseSEPoint2D(input, out success);
                case "SEPoint3D":
                    return (T)(object)ParseSEPoint3D(input, out success);
                default:
                    return default;
            }
        }

        private static SEPoint2D ParseSEPoint2D(string input, out bool success)
        {
            var output = new SEPoint2D();

            var m = Regex.Match(input, SePoint2DPattern);
            // Group 0 is the whole match, so two named groups give a count of 3.
            var groups = m.Success && m.Groups.Count == 3 ? m.Groups : null;

            // The && chain stops at the first failed parse. Fields parsed before that point keep
            // their values.
            success = groups != null &&
                      double.TryParse(groups[1].Value, SEWrapper.DataCulture, out output.x) &&
                      double.TryParse(groups[2].Value, SEWrapper.DataCulture, out output.y);

            return output;
        }

        private static SEPoint3D ParseSEPoint3D(string input, out bool success)
        {
            var output = new SEPoint3D();

            var m = Regex.Match(input, SePoint3DPattern);
            var groups = m.Success && m.Groups.Count == 4 ? m.Groups : null;

            success = groups != null &&
                      double.TryParse(groups[1].Value, SEWrapper.DataCulture, out output.x) &&
                      double.TryParse(groups[2].Value, SEWrapper.DataCulture, out output.y) &&
                      double.TryParse(groups[3].Value, SEWrapper.DataCulture, out output.z);

            return output;
        }
    }

    // Packet consisting of a collection of eye-tracking SDK data. Streaming data from SmartEye.
    public class SeDataPacket : EventArgs
    {
        /// <summary>
        /// A missing id gives default(T). A present id with a different boxed type throws
        /// InvalidCastException; for example, a uint frame number read as int throws.
        /// </summary>
        public T GetValue<T>(SEOutputDataId id)
        {
            return _data.ContainsKey(id) ? (T)(_data[id]) : default;
        }

        public void Add(SEOutputDataId id, object value)
        {
            // Dictionary.Add throws on a duplicate id. In the stream loop this drops the datagram
            // through the content catch.
            _data.Add(id, value);
        }
    
        /// <summary>
        /// Same lookup as GetValue, but it also reports presence, so a genuinely stored default
        /// value can be told apart from a missing one.
        /// </summary>
        public bool TryGetValue<T>(SEOutputDataId id, out T value)
        {
            var success = _data.ContainsKey(id);
            value = success ? (T)_data[id] : default;
            return success;
        }

        // Dictionary of <data identifier, value>
        private readonly Dictionary<SEOutputDataId, object> _data = new Dictionary<SEOutputDataId, object>();
    }

    public class SEDataStream : DisposableBase
    {
        private const int        WaitForever = Timeout.Infinite;
        private readonly Thread  _thread;
        private readonly IPEndPoint _endPoint;
        private readonly LogSaturationThwarter _logging = new LogSaturationThwarter();

        // Create a stream containing the SmartEye data types specified in 'streamSpec'
        // Instantiating this class Opens a UDP output stream in the core library.
        public SEDataStream(IEnumerable<SEOutputDataId> streamSpec, int port, string name)
        {
            // IPAddress.Any receives on every local interface at the given port.
            _endPoint = new IPEndPoint(IPAddress.Any, port);

            _thread = new Thread(ThreadStart)
            {
                Name = name
            };

            // Open the UDP stream
            var streamSpecString = string.Join(";", from s in streamSpec select s.ToString() into s select s.Substring(2, s.Length - 2));
            SEWrapper.OpenUDPStream(streamSpecString, port);

            var cancellationSource = new CancellationTokenSource();

            // The wrapper stream is closed first. Cancelling then wakes the receive wait with
            // OperationCanceledException, and the join gives the thread 5 seconds to log its exit.
            AddDisposeAction(() =>
            {
                SEWrapper.CloseUDPStream(port);
                cancellationSource.Cancel();
                cancellationSource.Dispose();

                if (!_thread.Join(TimeSpan.FromSeconds(5)))
                {
                    Logger.Instance.Warn($"[{name}] thread didn't exit within 5 seconds of disposing {nameof(SEDataStream)}. It may be stuck.");
                }
            });

            // The token is passed as an object and unboxed in ThreadStart.
            _thread.Start(cancellationSource.Token);
        }

        public event EventHandler<SeDataPacket> DataPacketReceived;

        /// <summary>
        /// The thread starts in the constructor, so this is true until the thread leaves
        /// ThreadStart.
        /// </summary>
        public bool IsRunning => _thread.IsAlive;

        private void ThreadStart(object token)
        {
            Logger.Instance.Info("Started Thread: " + Thread.CurrentThread.Name);

            var cancellationToken = (CancellationToken)token;
            
            // Allows up to 3 binding attempts. Only the address-in-use handler lets the loop try
            // again; cancellation and other exceptions end it with break.
            int retries = 3;
            while (retries-- > 0)
            {
                try
                {
                    using (var client = new UdpClient(_endPoint))
                    {
                        while (!cancellationToken.IsCancellationRequested)
                        {
                            var packet = new SeDataPacket();

                            var task = client.ReceiveAsync();
                            // If cancellation is requested during the wait,
                            // OperationCanceledException leaves the using block, disposing the
                            // client, and the outer handler ends the thread.
                            task.Wait(WaitForever, cancellationToken);

                            // One datagram per receive; Buffer holds its full payload.
                            var bytes = task.Result.Buffer;

                            // 8 is the packet header size read by ReadPacketHeader.
                            if (bytes.Length < 8)
                            {
                                _logging.Error($"SeDataStream[{Thread.CurrentThread.Name}] failed to read packet header, data length - {bytes.Length}");
                                continue;
                            }

                            var reader = new BigEndianBinaryReader(bytes);
                            var packetHeader = reader.ReadPacketHeader();

                            // The header's length counts only the bytes after the header. For
                            // example, a 48-byte datagram passes only if length is 40.
                            if(reader.BytesRemaining != packetHeader.length)
                            {
                                _logging.Error($"Read error, packetlength={packetHeader.length}, bytes remaining={reader.BytesRemaining}");
                                continue;
                            }

                            try
                            {
                                // Subpackets are read back to back until the buffer is used up.
                                // Reading past the end or meeting an unlisted id throws into the
                                // catch below.
                                while (0 < reader.BytesRemaining)
                                {
                                    var subPacketHeader = reader.ReadSubPacketHeader();
                                    var id = subPacketHeader.id;

                                    packet.Add(id, reader.ReadNextSubPacketContent(id));
                                }
                            }
                            catch (Exception ex) when (ex is not OperationCanceledException)
                            {
                                // The partly filled packet is discarded and receiving continues
                                // with the next datagram.
                                _logging.Error($"SeDataStream[{Thread.CurrentThread.Name}] failed to read packet content - {ex.Message}");
                                continue;
                            }

                            // Handlers run synchronously on this receive thread, so the next
                            // datagram is not read until they return.
                            DataPacketReceived?.Invoke(this, packet); // Trigger the event, allows other threads to respond.
                        }
                    }
                }
                catch (SocketException ex) when (ex.ErrorCode == 10048)
                {
                    // In use - expecting to see this when the user changes streaming data and the old port needs to be closed.
                    Logger.Instance.Info($"");
                    try
                    {
                        // Waits 500 ms before rebinding. A cancellation during the wait is
                        // swallowed here, and the outer loop then decides whether to try again.
                        Task.Delay(500, cancellationToken).Wait(cancellationToken);
                    }
                    catch (OperationCanceledException)
                    {
                        // Expecting a TaskCanceledException when the application is closing.
                    }
                }
                catch (OperationCanceledException)
                {
                    // Raised by a cancelled receive wait during disposal; ends the thread.
                    break;
                }
                catch (Exception ex)
                {
                    // Any other failure is logged in full and ends the thread, after which
                    // IsRunning reports false.
                    Logger.Instance.Error($"SeDataStream[{Thread.CurrentThread.Name}] - {ex}");
                    break;
                }
            }

            // Reached after a break or once all three attempts are used.
            Logger.Instance.Info("Exited Thread " + Thread.CurrentThread.Name);
        }
    }
}
