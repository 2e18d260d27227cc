// Stand-in for Photon's network protocol: message codes and framing shared by the stand-in client and server.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using ExitGames.Client.Photon;

namespace PhotonWire
{
    /// <summary>
    /// Message codes. Rpc, Instantiate and Destroy go to the server as sent and come back to the
    /// other clients with the sender's actor number put first.
    /// </summary>
    internal static class Codes
    {
        // Client to server.
        public const byte Hello = 1;        // gameVersion
        public const byte JoinRandom = 2;
        public const byte CreateRoom = 3;   // name (null: the server picks one), maxPlayers (int, 0 = no limit)
        public const byte Ready = 4;        // the OnJoinedRoom callbacks have run: announce me
        public const byte SetVisible = 5;   // bool
        public const byte SetNick = 6;      // nick
        public const byte SetProps = 7;     // Hashtable of changes (a null value removes the key)
        public const byte Rpc = 8;          // viewID, method, object[] args
        public const byte Instantiate = 9;  // prefab, viewID, px, py, pz, rx, ry, rz, rw, group
        public const byte Destroy = 10;     // viewID
        public const byte Ping = 11;        // stamp (long)

        // Server to client.
        public const byte Welcome = 20;
        public const byte JoinRandomFailed = 21;
        public const byte CreateFailed = 22;    // reason
        public const byte Joined = 23;          // room, created, actor, master, maxPlayers, visible, object[] {actor, nick, props, ...}
        public const byte PlayerJoined = 24;    // actor, nick, props
        public const byte PlayerLeft = 25;      // actor, new master
        public const byte PlayerNick = 26;      // actor, nick
        public const byte PlayerProps = 27;     // actor, Hashtable of changes
        public const byte Pong = 28;            // stamp
    }

    internal class Message
    {
        public byte Code;
        public object[] Args;
        public readonly long Arrived = System.Diagnostics.Stopwatch.GetTimestamp();

        public Message(byte code, object[] args)
        {
            Code = code;
            Args = args;
        }
    }

    /// <summary>
    /// A frame is an int32 length, then the payload: the code byte, an int32 count and that many
    /// values. A value is a type tag byte followed by its BinaryWriter encoding.
    /// </summary>
    internal static class Wire
    {
        public const string DefaultAddress = "127.0.0.1:5055";
        const int MaxFrame = 16 * 1024 * 1024;

        const byte TNull = 0, TBool = 1, TByte = 2, TInt = 3, TLong = 4, TFloat = 5, TString = 6, TArray = 7,
            THashtable = 8;

        /// <summary>
        /// Reads host:port from the PHOTON_SERVER environment variable, or the default.
        /// </summary>
        public static bool TryGetAddress(out string host, out int port, out string error)
        {
            string address = Environment.GetEnvironmentVariable("PHOTON_SERVER");
            if (string.IsNullOrEmpty(address))
            {
                address = DefaultAddress;
            }
            int colon = address.LastIndexOf(':');
            host = colon > 0 ? address.Substring(0, colon) : null;
            port = 0;
            if (host == null || !int.TryParse(address.Substring(colon + 1), out port) || port < 0 || port > 65535)
            {
                error = "PHOTON_SERVER must be host:port, not '" + address + "'";
                return false;
            }
            error = null;
            return true;
        }

        /// <summary>
        /// Builds a whole frame. Throws ArgumentException for a value of a type the wire cannot carry.
        /// </summary>
        public static byte[] Encode(byte code, params object[] args)
        {
            MemoryStream payload = new MemoryStream();
            BinaryWriter w = new BinaryWriter(payload, Encoding.UTF8);
            w.Write(0);
            w.Write(code);
            WriteValues(w, args ?? new object[0]);
            payload.Position = 0;
            w.Write((int)payload.Length - 4);
            w.Flush();
            return payload.ToArray();
        }

        /// <summary>
        /// Reads one frame; null when the stream ends cleanly between frames.
        /// </summary>
        public static Message Read(Stream stream)
        {
            byte[] head = new byte[4];
            if (!ReadFully(stream, head, true))
            {
                return null;
            }
            int length = head[0] | head[1] << 8 | head[2] << 16 | head[3] << 24;
            if (length < 5 || length > MaxFrame)
            {
                throw new InvalidDataException("bad frame length " + length);
            }
            byte[] payload = new byte[length];
            ReadFully(stream, payload, false);
            BinaryReader r = new BinaryReader(new MemoryStream(payload), Encoding.UTF8);
            byte code = r.ReadByte();
            return new Message(code, ReadValues(r));
        }

        /// <summary>
        /// Merges changes into properties: a null value removes the key.
        /// </summary>
        public static void Merge(Hashtable target, Hashtable changes)
        {
            foreach (KeyValuePair<object, object> pair in changes)
            {
                if (pair.Value == null)
                {
                    target.Remove(pair.Key);
                }
                else
                {
                    target[pair.Key] = pair.Value;
                }
            }
        }

        static bool ReadFully(Stream stream, byte[] buffer, bool endAllowed)
        {
            int done = 0;
            while (done < buffer.Length)
            {
                int n = stream.Read(buffer, done, buffer.Length - done);
                if (n <= 0)
                {
                    if (done == 0 && endAllowed)
                    {
                        return false;
                    }
                    throw new EndOfStreamException("connection closed inside a frame");
                }
                done += n;
            }
            return true;
        }

        static void WriteValues(BinaryWriter w, object[] values)
        {
            w.Write(values.Length);
            foreach (object v in values)
            {
                WriteValue(w, v);
            }
        }

        static object[] ReadValues(BinaryReader r)
        {
            int count = r.ReadInt32();
            if (count < 0 || count > r.BaseStream.Length)
            {
                throw new InvalidDataException("bad value count " + count);
            }
            object[] values = new object[count];
            for (int i = 0; i < count; i++)
            {
                values[i] = ReadValue(r);
            }
            return values;
        }

        static void WriteValue(BinaryWriter w, object v)
        {
            switch (v)
            {
                case null:
                    w.Write(TNull);
                    break;
                case bool b:
                    w.Write(TBool);
                    w.Write(b);
                    break;
                case byte b:
                    w.Write(TByte);
                    w.Write(b);
                    break;
                case int i:
                    w.Write(TInt);
                    w.Write(i);
                    break;
                case long l:
                    w.Write(TLong);
                    w.Write(l);
                    break;
                case float f:
                    w.Write(TFloat);
                    w.Write(f);
                    break;
                case string s:
                    w.Write(TString);
                    w.Write(s);
                    break;
                case object[] a:
                    w.Write(TArray);
                    WriteValues(w, a);
                    break;
                case Hashtable h:
                    w.Write(THashtable);
                    w.Write(h.Count);
                    foreach (KeyValuePair<object, object> pair in h)
                    {
                        WriteValue(w, pair.Key);
                        WriteValue(w, pair.Value);
                    }
                    break;
                default:
                    throw new ArgumentException("the Photon stand-in cannot send a value of type " + v.GetType().Name);
            }
        }

        static object ReadValue(BinaryReader r)
        {
            byte tag = r.ReadByte();
            switch (tag)
            {
                case TNull:
                    return null;
                case TBool:
                    return r.ReadBoolean();
                case TByte:
                    return r.ReadByte();
                case TInt:
                    return r.ReadInt32();
                case TLong:
                    return r.ReadInt64();
                case TFloat:
                    return r.ReadSingle();
                case TString:
                    return r.ReadString();
                case TArray:
                    return ReadValues(r);
                case THashtable:
                    int count = r.ReadInt32();
                    if (count < 0 || count > r.BaseStream.Length)
                    {
                        throw new InvalidDataException("bad table size " + count);
                    }
                    Hashtable h = new Hashtable();
                    for (int i = 0; i < count; i++)
                    {
                        object key = ReadValue(r);
                        if (key == null)
                        {
                            throw new InvalidDataException("null table key");
                        }
                        h[key] = ReadValue(r);
                    }
                    return h;
                default:
                    throw new InvalidDataException("unknown value tag " + tag);
            }
        }
    }
}
